/*
 * Code-behind of a WPF dialog bound to DialogData_RoadMarkings, which also serves as its
 * DataContext; actual creation is delegated to the CreateRoadMarkings object. OK saves the
 * properties, refuses axis positioning without an alignment, then creates the markings, clears the
 * change flag, calls DeleteAlignment2Featureline and regenerates the drawing. Cancel also saves
 * and calls DeleteAlignment2Featureline. Two buttons pick from the drawing, either a feature line
 * whose name goes into the data or an existing marking block whose identifier reloads the dialog.
 */
using System.Windows;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Dialogs;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace RoadMarkings
{
    /// <summary>
    /// Dialog of the longitudinal markings (Längsmarkierung): OK creates the markings with the dialog's data.
    /// </summary>
    public partial class RoadMarkingsDialog : AddinBaseDialog
    {
        public DialogData_RoadMarkings DataRoadMarkings;
        public CreateRoadMarkings CreateRoadMarkings;

        /// <summary>
        /// A static binding shared by every instance. Setting DialogResult only works on a dialog
        /// shown with ShowDialog.
        /// </summary>
        public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, (sender, _) => ((RoadMarkingsDialog)sender).DialogResult = false);

        /// <summary>
        /// The data context is set before InitializeComponent so bindings resolve at load;
        /// RoadMarkings.Instance must already exist.
        /// </summary>
        public RoadMarkingsDialog(DialogData_RoadMarkings dataContext1, CreateRoadMarkings dataContext2) : base(RoadMarkings.Instance)
        {
            DataContext = dataContext1;
            DataRoadMarkings = dataContext1;
            CreateRoadMarkings = dataContext2;
            InitializeComponent();
            CommandBindings.Add(CancelBinding);
        }

        public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK is always enabled; the real check happens in OnOk.
            e.CanExecute = true;
        }

        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            DataRoadMarkings.DeleteAlignment2Featureline();
            DataRoadMarkings.SaveProp();
            // Cancel closes through the base OK handler, and any exception it throws is ignored.
            try { base.OnOk(sender, e); } catch { }
        }

        /// <summary>Axis positioning needs an alignment; otherwise nothing is created.</summary>
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Saving comes first, so settings persist even when creation is refused below.
            DataRoadMarkings.SaveProp();
            if (DataRoadMarkings.Positionierung.Equals(DataRoadMarkings.RoadSignFile.Selection_Achse) && DataRoadMarkings.RoadMarkingsAlignment.IsNull)
            {
                MessageBox.Show("Erzeugung nicht möglich. Bitte Position festlegen!");
                return;
            }
            CreateRoadMarkings.CreateMarkings();
            DataRoadMarkings.Visible_VKZChange = false;
            DataRoadMarkings.DeleteAlignment2Featureline();
            AcApp.DocumentManager.MdiActiveDocument.Editor.Regen();
        }

        /// <summary>Prompts until a feature line is picked (Esc ends without change).</summary>
        public void btnchange_Elementkante(object sender, RoutedEventArgs e)
        {
            Editor ed = AcApp.DocumentManager.MdiActiveDocument.Editor;
            // Repeats while the picked object is not a feature line; that transaction is disposed
            // without commit, which rolls it back.
            while (true)
            {
                PromptEntityResult per = ed.GetEntity(new PromptEntityOptions("\nElementkante tippen"));
                if (per.Status != PromptStatus.OK) return;
                using (Transaction tr = AcApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    if (tr.GetObject(per.ObjectId, OpenMode.ForRead) is FeatureLine featureLine)
                    {
                        DataRoadMarkings.AlignmentName = featureLine.Name;
                        tr.Commit();
                        return;
                    }
                }
            }
        }

        /// <summary>Picks an existing longitudinal marking and loads its data into the dialog.</summary>
        public void btnchange_VKZ(object sender, RoutedEventArgs e)
        {
            Editor ed = AcApp.DocumentManager.MdiActiveDocument.Editor;
            var peo = new PromptEntityOptions("\nLängsmarkierung tippen");
            peo.SetRejectMessage("\nLängsmarkierung tippen");
            // With exact matching, only plain BlockReference objects are accepted, not derived
            // types.
            peo.AddAllowedClass(typeof(BlockReference), true);
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;
            // A null identifier means the pick is not a longitudinal marking, and the dialog stays
            // unchanged.
            string ident = DialogData_RoadMarkings.GetVKZ(DataRoadMarkings.RoadSignFile, per.ObjectId, "LAENGS");
            if (ident == null) return;
            DataRoadMarkings.RoadSignFromBlock(ident);
            // The creation object must use the same identifier as the reloaded data, so later
            // creation presumably targets that marking.
            CreateRoadMarkings.RoadMarkingsBlockIdent = ident;
        }
    }
}
