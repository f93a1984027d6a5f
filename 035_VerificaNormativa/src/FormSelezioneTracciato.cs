/*
 * A Windows Forms dialog that lists alignment names in a drop-down and lets the user confirm one
 * with OK or leave with Annulla. Outside code fills the list through FormPopulateCombo, one
 * alignment per call. It can then read the choice from the public ComboTracciato and the outcome
 * from DialogResult. The button properties move their Click handlers whenever a button is
 * reassigned, so the handlers follow whichever control is current.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Microsoft.VisualBasic.CompilerServices;

namespace VerificaNormativa
{
   [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class FormSelezioneTracciato : Form
    {
        private IContainer components;

        [AccessedThroughProperty("Label1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label1;

        [AccessedThroughProperty("ComboTracciato")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ComboBox _ComboTracciato;

        [AccessedThroughProperty("ButtonAnnulla")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Button _ButtonAnnulla;

        [AccessedThroughProperty("ButtonOK")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Button _ButtonOK;

        public FormSelezioneTracciato()
        {
            // Subscribed before InitializeComponent, but Load only fires when the form is first
            // shown. The icon set there therefore replaces the one that InitializeComponent loads
            // from resources.
            Load += FormSelezioneTracciato_Load;
            InitializeComponent();
        }

        [DebuggerNonUserCode]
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

        /// <summary>
        /// Controls are assigned through the properties rather than the fields, so the ButtonOK and
        /// ButtonAnnulla setters attach the Click handlers here. ButtonAnnulla also carries
        /// DialogResult.Cancel, so clicking it ends a modal dialog as Cancel even without its
        /// handler.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSelezioneTracciato));
            Label1 = new Label();
            ComboTracciato = new ComboBox();
            ButtonAnnulla = new Button();
            ButtonOK = new Button();
            SuspendLayout();
            Label1.AutoSize = true;
            Label1.Location = new Point(19, 18);
            Label1.Name = "Label1";
            Label1.Size = new Size(240, 17);
            Label1.TabIndex = 6;
            Label1.Text = "Selezionare il tracciato da analizzare";
            ComboTracciato.DropDownStyle = ComboBoxStyle.DropDownList;
            ComboTracciato.FormattingEnabled = true;
            ComboTracciato.Location = new Point(22, 38);
            ComboTracciato.Name = "ComboTracciato";
            ComboTracciato.Size = new Size(354, 24);
            ComboTracciato.TabIndex = 5;
            ButtonAnnulla.DialogResult = DialogResult.Cancel;
            ButtonAnnulla.Location = new Point(217, 95);
            ButtonAnnulla.Name = "ButtonAnnulla";
            ButtonAnnulla.Size = new Size(149, 28);
            ButtonAnnulla.TabIndex = 8;
            ButtonAnnulla.Text = "Annulla";
            ButtonAnnulla.UseVisualStyleBackColor = true;
            ButtonOK.Location = new Point(34, 95);
            ButtonOK.Name = "ButtonOK";
            ButtonOK.Size = new Size(149, 28);
            ButtonOK.TabIndex = 7;
            ButtonOK.Text = "OK";
            ButtonOK.UseVisualStyleBackColor = true;
            AutoScaleDimensions = new SizeF(8f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(393, 137);
            Controls.Add(ButtonAnnulla);
            Controls.Add(ButtonOK);
            Controls.Add(Label1);
            Controls.Add(ComboTracciato);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormSelezioneTracciato";
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "Selezione Tracciato";
            ResumeLayout(performLayout: false);
            PerformLayout();
        }

        internal virtual Label Label1
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _Label1;
            }
            [System.Diagnostics.DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        public virtual ComboBox ComboTracciato
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _ComboTracciato;
            }
            [System.Diagnostics.DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ComboTracciato = value;
            }
        }

        internal virtual Button ButtonAnnulla
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _ButtonAnnulla;
            }
            [System.Diagnostics.DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The handler is detached from the previous button before the field changes, so a
                // replaced button stops calling ButtonAnnulla_Click and the new one is not
                // subscribed twice. A null old or new value simply skips that side.
                EventHandler value2 = ButtonAnnulla_Click;
                Button buttonAnnulla = _ButtonAnnulla;
                if (buttonAnnulla != null)
                {
                    buttonAnnulla.Click -= value2;
                }
                _ButtonAnnulla = value;
                buttonAnnulla = _ButtonAnnulla;
                if (buttonAnnulla != null)
                {
                    buttonAnnulla.Click += value2;
                }
            }
        }

        internal virtual Button ButtonOK
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _ButtonOK;
            }
            [System.Diagnostics.DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same detach-then-attach swap as ButtonAnnulla, for ButtonOK_Click.
                EventHandler value2 = ButtonOK_Click;
                Button buttonOK = _ButtonOK;
                if (buttonOK != null)
                {
                    buttonOK.Click -= value2;
                }
                _ButtonOK = value;
                buttonOK = _ButtonOK;
                if (buttonOK != null)
                {
                    buttonOK.Click += value2;
                }
            }
        }

        /// <summary>
        /// Returns the new item's index, boxed from Items.Add: 0 for the first call, 1 for the
        /// second, and so on. Because the list is DropDownList, the user can pick only names added
        /// here. Any exception, such as a null alignment or name, is recorded and cleared as a
        /// project error and yields -1 instead.
        /// </summary>
        public object FormPopulateCombo(Alignment m_Alignment)
        {
            try
            {
                return ComboTracciato.Items.Add(m_Alignment.Name);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                object result = -1;
                ProjectData.ClearProjectError();
                return result;
            }
        }

        /// <summary>
        /// ButtonOK has no DialogResult of its own, so OK reaches a ShowDialog caller only through
        /// this assignment; a bare Close of a modal form reports Cancel.
        /// </summary>
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.OK;
        }

        private void ButtonAnnulla_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Loads the icon through a new VerificaNormativa instance and overwrites the resource icon
        /// set during construction.
        /// </summary>
        private void FormSelezioneTracciato_Load(object sender, EventArgs e)
        {
            VerificaNormativa verificaNormativa = new VerificaNormativa();
            Icon = verificaNormativa.GetIcon("italia.ico");
        }
    }
}
