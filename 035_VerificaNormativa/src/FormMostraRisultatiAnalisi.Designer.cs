using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace VerificaNormativa
{
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class FormMostraRisultatiAnalisi : UserControl
	{
		public FormMostraRisultatiAnalisi()
		{
			Load += FormMostraRisultatiAnalisi_Load;
			InitializeComponent();
		}

		// UserControl esegue l'override del metodo Dispose per ripulire l'elenco dei componenti.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		// Richiesto da Progettazione Windows Form
		private System.ComponentModel.IContainer components;

		private void FormMostraRisultatiAnalisi_Load(object sender, EventArgs e)
		{

		}

		private System.Windows.Forms.TreeView _TreeView1;

		internal virtual System.Windows.Forms.TreeView TreeView1
		{
			get
			{
				return _TreeView1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				TreeViewEventHandler AfterSelectEventHandler = TreeView1_AfterSelect;
				TreeViewCancelEventHandler BeforeSelectEventHandler = TreeView1_BeforeSelect;
				TreeNodeMouseClickEventHandler NodeMouseDoubleClickEventHandler = TreeView1_NodeMouseDoubleClick;
				if (_TreeView1 != null)
				{
					_TreeView1.AfterSelect -= AfterSelectEventHandler;
					_TreeView1.BeforeSelect -= BeforeSelectEventHandler;
					_TreeView1.NodeMouseDoubleClick -= NodeMouseDoubleClickEventHandler;
				}
				_TreeView1 = value;
				if (_TreeView1 != null)
				{
					_TreeView1.AfterSelect += AfterSelectEventHandler;
					_TreeView1.BeforeSelect += BeforeSelectEventHandler;
					_TreeView1.NodeMouseDoubleClick += NodeMouseDoubleClickEventHandler;
				}
			}
		}

		private System.Windows.Forms.RichTextBox _RichTextBox1;

		internal virtual System.Windows.Forms.RichTextBox RichTextBox1
		{
			get
			{
				return _RichTextBox1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_RichTextBox1 = value;
			}
		}

		private void TreeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			AggiornaRTBox(e.Node);
			e.Node.BackColor = Color.FromArgb(Microsoft.VisualBasic.Information.RGB(10, 36, 106));
			e.Node.ForeColor = Color.White;
		}

		private void TreeView1_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			if (TreeView1.SelectedNode == null)
				return;
			TreeView1.SelectedNode.BackColor = Color.White;
			TreeView1.SelectedNode.ForeColor = Color.Black;
		}

		private void TreeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			VerificaNormativa.ZoomToSegment(e.Node);
			AggiornaRTBox(e.Node);
		}

		private System.Windows.Forms.Button _ButtonOpenReport;

		internal virtual System.Windows.Forms.Button ButtonOpenReport
		{
			get
			{
				return _ButtonOpenReport;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler ClickEventHandler = ButtonOpenReport_Click;
				if (_ButtonOpenReport != null)
				{
					_ButtonOpenReport.Click -= ClickEventHandler;
				}
				_ButtonOpenReport = value;
				if (_ButtonOpenReport != null)
				{
					_ButtonOpenReport.Click += ClickEventHandler;
				}
			}
		}

		private System.Windows.Forms.TextBox _TextBoxNomeTracciato;

		internal virtual System.Windows.Forms.TextBox TextBoxNomeTracciato
		{
			get
			{
				return _TextBoxNomeTracciato;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TextBoxNomeTracciato = value;
			}
		}

		private System.Windows.Forms.Label _Label1;

		internal virtual System.Windows.Forms.Label Label1
		{
			get
			{
				return _Label1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label1 = value;
			}
		}

		private System.Windows.Forms.Button _ButtonRefreshReport;

		internal virtual System.Windows.Forms.Button ButtonRefreshReport
		{
			get
			{
				return _ButtonRefreshReport;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler ClickEventHandler = ButtonRefreshReport_Click;
				if (_ButtonRefreshReport != null)
				{
					_ButtonRefreshReport.Click -= ClickEventHandler;
				}
				_ButtonRefreshReport = value;
				if (_ButtonRefreshReport != null)
				{
					_ButtonRefreshReport.Click += ClickEventHandler;
				}
			}
		}

		#region Dichiarazione necessaria per Progettazione Windows Form
		// Nota: la procedura che segue è richiesta da Progettazione Windows Form
		// Può essere modificata in Progettazione Windows Form.  
		// Non modificarla nell'editor del codice.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.TreeView1 = new System.Windows.Forms.TreeView();
			this.RichTextBox1 = new System.Windows.Forms.RichTextBox();
			this.ButtonOpenReport = new System.Windows.Forms.Button();
			this.TextBoxNomeTracciato = new System.Windows.Forms.TextBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.ButtonRefreshReport = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TreeView1
			// 
			this._TreeView1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._TreeView1.BorderStyle = BorderStyle.FixedSingle;
			this._TreeView1.HideSelection = false;
			this._TreeView1.Location = new System.Drawing.Point(3, 56);
			this._TreeView1.Name = "TreeView1";
			this._TreeView1.Size = new System.Drawing.Size(529, 310);
			this._TreeView1.TabIndex = 1;
			// 
			// RichTextBox1
			// 
			this._RichTextBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._RichTextBox1.BackColor = System.Drawing.SystemColors.Window;
			this._RichTextBox1.BorderStyle = BorderStyle.None;
			this._RichTextBox1.Location = new System.Drawing.Point(3, 370);
			this._RichTextBox1.Margin = new Padding(1);
			this._RichTextBox1.Name = "RichTextBox1";
			this._RichTextBox1.ReadOnly = true;
			this._RichTextBox1.Size = new System.Drawing.Size(529, 250);
			this._RichTextBox1.TabIndex = 3;
			this._RichTextBox1.Text = "";
			// 
			// ButtonOpenReport
			// 
			this._ButtonOpenReport.Location = new System.Drawing.Point(405, 25);
			this._ButtonOpenReport.Name = "ButtonOpenReport";
			this._ButtonOpenReport.Size = new System.Drawing.Size(126, 25);
			this._ButtonOpenReport.TabIndex = 4;
			this._ButtonOpenReport.Text = "Apre Report";
			this._ButtonOpenReport.UseVisualStyleBackColor = true;
			// 
			// TextBoxNomeTracciato
			// 
			this._TextBoxNomeTracciato.BackColor = System.Drawing.SystemColors.Window;
			this._TextBoxNomeTracciato.BorderStyle = BorderStyle.None;
			this._TextBoxNomeTracciato.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._TextBoxNomeTracciato.Location = new System.Drawing.Point(6, 34);
			this._TextBoxNomeTracciato.Name = "TextBoxNomeTracciato";
			this._TextBoxNomeTracciato.ReadOnly = true;
			this._TextBoxNomeTracciato.Size = new System.Drawing.Size(254, 16);
			this._TextBoxNomeTracciato.TabIndex = 5;
			// 
			// Label1
			// 
			this._Label1.AutoSize = true;
			this._Label1.Location = new System.Drawing.Point(3, 14);
			this._Label1.Name = "Label1";
			this._Label1.Size = new System.Drawing.Size(67, 17);
			this._Label1.TabIndex = 6;
			this._Label1.Text = "Tracciato";
			// 
			// ButtonRefreshReport
			// 
			this._ButtonRefreshReport.Location = new System.Drawing.Point(273, 25);
			this._ButtonRefreshReport.Name = "ButtonRefreshReport";
			this._ButtonRefreshReport.Size = new System.Drawing.Size(126, 25);
			this._ButtonRefreshReport.TabIndex = 7;
			this._ButtonRefreshReport.Text = "Aggiorna Report";
			this._ButtonRefreshReport.UseVisualStyleBackColor = true;
			// 
			// FormMostraRisultatiAnalisi
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8.0f, 16.0f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this._ButtonRefreshReport);
			this.Controls.Add(this._Label1);
			this.Controls.Add(this._TextBoxNomeTracciato);
			this.Controls.Add(this._ButtonOpenReport);
			this.Controls.Add(this._RichTextBox1);
			this.Controls.Add(this._TreeView1);
			this.Name = "FormMostraRisultatiAnalisi";
			this.Size = new System.Drawing.Size(539, 671);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
