/*
 * Builds and runs the modal dialog where the user picks a road type, a design speed, the
 * axis-to-edge distance and an optional speed-diagram profile. The caller fills it in a set order:
 * FormReset, then FormPopulateCombo for each type, each followed by its own
 * FormPopulateSpeedRadius, then FormSetType and FormSetSpeed for defaults. After OK the caller
 * reads the public controls and selVel. The combo items and tipiStrada are kept in step, so a
 * combo index also picks that type's speeds and radii.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Civil.DatabaseServices;
using VerificaNormativa.Dati_Norma;

namespace VerificaNormativa
{
    /// <summary>
    /// Asks for the road type (names read from the criteria file), the design speed, the distance from the axis to the
    /// edge of the carriageway and, optionally, the speed diagram (a profile whose elevations are speeds).
    /// </summary>
    public class FormTipodiStrada : Form
    {
        private Label Label1;
        private Label Label2;
        private Label Label3;
        private Label LabelIntervallo;
        private Label LabelDiagramma;
        /// <summary>
        /// These three controls are public because the command reads their Text after the dialog
        /// closes with OK.
        /// </summary>
        public ComboBox ComboTipoStrada;
        public TextBox TB_speed;
        public TextBox txtDistAsseCiglio;
        private Button ButtonDiagramma;
        private Button ButtonOK;
        private Button ButtonAnnulla;

        /// <summary>The speed diagram chosen by the user; null means the alignment's design speeds are used.</summary>
        public Profile selVel;

        /// <summary>
        /// Holds the entries in the same order as ComboTipoStrada.Items. FormPopulateCombo adds to
        /// both and FormReset clears both, so a combo index also indexes this list.
        /// </summary>
        private readonly List<TipoStrada> tipiStrada = new List<TipoStrada>();

        public FormTipodiStrada()
        {
            // The Load handler is hooked before the controls are built, and it only sets the
            // window icon.
            Load += FormTipodiStrada_Load;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Label1 = new Label();
            ComboTipoStrada = new ComboBox();
            LabelIntervallo = new Label();
            Label2 = new Label();
            TB_speed = new TextBox();
            Label3 = new Label();
            txtDistAsseCiglio = new TextBox();
            ButtonDiagramma = new Button();
            LabelDiagramma = new Label();
            ButtonOK = new Button();
            ButtonAnnulla = new Button();
            SuspendLayout();
            Label1.AutoSize = true;
            Label1.Location = new Point(19, 18);
            Label1.Text = "Tipo di strada";
            ComboTipoStrada.DropDownStyle = ComboBoxStyle.DropDownList;
            ComboTipoStrada.Location = new Point(22, 38);
            ComboTipoStrada.Name = "ComboTipoStrada";
            ComboTipoStrada.Size = new Size(400, 24);
            ComboTipoStrada.SelectedIndexChanged += ComboTipoStrada_SelectedIndexChanged;
            LabelIntervallo.Location = new Point(19, 68);
            LabelIntervallo.Size = new Size(403, 20);
            Label2.AutoSize = true;
            Label2.Location = new Point(19, 98);
            Label2.Text = "Velocità di progetto [Km/h]";
            TB_speed.Location = new Point(280, 95);
            TB_speed.Name = "TB_speed";
            TB_speed.Size = new Size(142, 22);
            Label3.AutoSize = true;
            Label3.Location = new Point(19, 128);
            Label3.Text = "Distanza asse - ciglio [m]";
            txtDistAsseCiglio.Location = new Point(280, 125);
            txtDistAsseCiglio.Name = "txtDistAsseCiglio";
            txtDistAsseCiglio.Size = new Size(142, 22);
            ButtonDiagramma.Location = new Point(22, 160);
            ButtonDiagramma.Size = new Size(200, 28);
            ButtonDiagramma.Text = "Diagramma delle velocità...";
            ButtonDiagramma.Click += ButtonDiagramma_Click;
            LabelDiagramma.Location = new Point(230, 165);
            LabelDiagramma.Size = new Size(192, 20);
            ButtonOK.DialogResult = DialogResult.OK;
            ButtonOK.Location = new Point(60, 205);
            ButtonOK.Name = "ButtonOK";
            ButtonOK.Size = new Size(149, 28);
            ButtonOK.Text = "OK";
            ButtonAnnulla.DialogResult = DialogResult.Cancel;
            ButtonAnnulla.Location = new Point(240, 205);
            ButtonAnnulla.Name = "ButtonAnnulla";
            ButtonAnnulla.Size = new Size(149, 28);
            ButtonAnnulla.Text = "Annulla";
            AcceptButton = ButtonOK;
            CancelButton = ButtonAnnulla;
            ClientSize = new Size(445, 250);
            Controls.Add(Label1);
            Controls.Add(ComboTipoStrada);
            Controls.Add(LabelIntervallo);
            Controls.Add(Label2);
            Controls.Add(TB_speed);
            Controls.Add(Label3);
            Controls.Add(txtDistAsseCiglio);
            Controls.Add(ButtonDiagramma);
            Controls.Add(LabelDiagramma);
            Controls.Add(ButtonOK);
            Controls.Add(ButtonAnnulla);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormTipodiStrada";
            StartPosition = FormStartPosition.Manual;
            Text = "Tipo di strada";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>Empties the road types, the speed and the speed diagram; the axis - edge distance goes back to 0 (roll check
        /// not made).</summary>
        public void FormReset()
        {
            ComboTipoStrada.Items.Clear();
            tipiStrada.Clear();
            TB_speed.Text = "";
            txtDistAsseCiglio.Text = "0";
            LabelIntervallo.Text = "";
            selVel = null;
            LabelDiagramma.Text = "Velocità di progetto del tracciato";
        }

        public void FormPopulateCombo(string tipo)
        {
            ComboTipoStrada.Items.Add(tipo);
            tipiStrada.Add(new TipoStrada { Nome = tipo });
        }

        /// <summary>Speeds and minimum radii of the road type added last.</summary>
        public void FormPopulateSpeedRadius(double velMin, double raggioVelMin, double velMax, double raggioVelMax)
        {
            // Writes into the entry added last, so it must follow the FormPopulateCombo call for
            // the same type. With an empty list the index is -1 and the call throws.
            TipoStrada t = tipiStrada[tipiStrada.Count - 1];
            t.VelocitaMin = velMin;
            t.RaggioVelocitaMin = raggioVelMin;
            t.VelocitaMax = velMax;
            t.RaggioVelocitaMax = raggioVelMax;
        }

        public void FormSetSpeed(string velocita)
        {
            TB_speed.Text = velocita;
        }

        /// <summary>Selects the road type of that name; a name not in the list leaves none selected.</summary>
        public void FormSetType(string tipo)
        {
            // An empty name, like any name not in the list, gives IndexOf -1, which leaves no type
            // selected.
            ComboTipoStrada.SelectedIndex = ComboTipoStrada.Items.IndexOf(tipo);
        }

        private void ComboTipoStrada_SelectedIndexChanged(object sender, EventArgs e)
        {
            TipoStrada t = ComboTipoStrada.SelectedIndex < 0 ? null : tipiStrada[ComboTipoStrada.SelectedIndex];
            // A type whose VelocitaMax is 0 never got speeds and radii, so the label is blank.
            // Example: 60 to 100 Km/h with radius 120 reads "Intervallo velocità 60 - 100 Km/h,
            // raggio minimo 120 m".
            if (t == null || t.VelocitaMax == 0)
                LabelIntervallo.Text = "";
            else
                LabelIntervallo.Text = "Intervallo velocità " + t.VelocitaMin + " - " + t.VelocitaMax + " Km/h, raggio minimo " + t.RaggioVelocitaMin + " m";
        }

        private void ButtonDiagramma_Click(object sender, EventArgs e)
        {
            // The dialog is hidden while the user picks in the drawing and comes back when the
            // using block disposes the interaction.
            using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.StartUserInteraction(this))
            {
                selVel = new VerificaNormativa().selDiagramma("Selezionare il diagramma delle velocità");
            }
            // The name is read in a new transaction from the picked profile's id. A null pick puts
            // back the default text.
            using (var tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                LabelDiagramma.Text = selVel == null ? "Velocità di progetto del tracciato" : ((Profile)tr.GetObject(selVel.Id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)).Name;
            }
        }

        private void FormTipodiStrada_Load(object sender, EventArgs e)
        {
            Icon = new VerificaNormativa().GetIcon("italia.ico");
        }
    }
}
