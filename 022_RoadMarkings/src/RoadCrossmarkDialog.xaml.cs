/*
 * A WPF dialog for placing cross-road markings in AutoCAD. It binds to a DialogData_RoadCrossmark
 * instance for its fields and hands the drawing work to a CreateRoadCrossmark instance. Button
 * handlers let the user pick start and end points, a feature line, or an existing marking block in
 * the editor, and they write the results back into the shared data object. OK saves the settings
 * before creating the marking. Both OK and cancel remove the helper alignment through
 * DeleteAlignment2Featureline.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.UI;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Geometry;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using ComboBox = System.Windows.Controls.ComboBox;
using Entity = Autodesk.Aec.DatabaseServices.Entity;
using ListView = System.Windows.Controls.ListView;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;


namespace RoadMarkings
{
    /// <summary>
    /// Interaktionslogik für RoadCrossmarkDialog.xaml
    /// </summary>
    public partial class RoadCrossmarkDialog : AddinBaseDialog
    {
        /// <summary>
        /// Also set as DataContext, so the XAML bindings and every handler read and write the same
        /// dialog state here.
        /// </summary>
        public DialogData_RoadCrossmark DataRoadMarkings;
        /// <summary>
        /// Performs the drawing, and receives the block ident picked in btnchange_VKZ so an
        /// existing marking can be rebuilt.
        /// </summary>
        public CreateRoadCrossmark CreateRoadMarkings;
        private Window window;
        public RoadCrossmarkDialog(DialogData_RoadCrossmark dataContext1, CreateRoadCrossmark dataContext2)
			: base(RoadMarkings.Instance)
        {
			base.DataContext = dataContext1;
            DataRoadMarkings = dataContext1;
            CreateRoadMarkings = dataContext2;
            InitializeComponent();

            // The host window only exists once the control is loaded. Its minimum size is then
            // bound to the MinHeight and MinWidth values this control has at that moment, so the
            // window cannot be shrunk below them.
            Loaded += (a, b) =>
            {
                window = Window.GetWindow(this);
                window?.SetBinding(Window.MinHeightProperty,
                    new System.Windows.Data.Binding { Source = MinHeight });
                window?.SetBinding(Window.MinWidthProperty,
                    new System.Windows.Data.Binding { Source = MinWidth });
            };
            // Routes ApplicationCommands.Stop to the static CancelBinding, which closes the dialog
            // with DialogResult false.
            CommandBindings.Add(CancelBinding);

        }
        /// <summary>
        /// Cancel still persists the settings and removes the helper alignment, then closes through
        /// base.OnOk; any exception from that call is swallowed.
        /// </summary>
        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            DataRoadMarkings.DeleteAlignment2Featureline();
            DataRoadMarkings.SaveProp();
            try { base.OnOk(sender, e); } catch { }
        }

        /// <summary>
        /// OK is always enabled; the missing-axis case is checked inside OnOk instead.
        /// </summary>
        public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, (sender, _) => ((RoadCrossmarkDialog)sender).DialogResult = false);
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Erstellen der Straßenmarkierungen:
            // SaveProp muss als erstes sein.
            DataRoadMarkings.SaveProp();
            // Beim Abschluss die nötigen Einstellungen setzen
            
            if (DataRoadMarkings.Positionierung.Equals(DataRoadMarkings.RoadSignFile.Selection_Achse))
            {
                // With axis positioning an alignment must be chosen, otherwise the user gets a
                // message and the method returns before anything is created.
                if ((DataRoadMarkings.RoadMarkingsAlignment.Equals(ObjectId<Alignment>.Null)) && DataRoadMarkings.Positionierung.Equals(DataRoadMarkings.RoadSignFile.Selection_Achse))
                {
                    MessageBox.Show("Erzeugung nicht möglich. Bitte Position festlegen!");
                    return;
                }
            }
            // Erstellung auslösen.
            CreateRoadMarkings.CreateCrossmark();
            // After creation the change mode is switched off and the helper alignment is removed,
            // then Regen redraws the drawing so the new marking appears.
            DataRoadMarkings.Visible_VKZChange = false;
            DataRoadMarkings.DeleteAlignment2Featureline();
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.Regen();
        }
        /// <summary>
        /// Prompts for a point and stores its Y as Hochwert and its X as Rechtswert. A cancelled
        /// prompt leaves both values unchanged, and any exception is ignored.
        /// </summary>
        public void btnchange_Startpunkt(object sender, RoutedEventArgs e)
        {
            Editor ate = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            try
            {
                PromptPointOptions ptPoptions = new PromptPointOptions("\nStartpunkt tippen ");
                PromptPointResult ppr = ate.GetPoint(ptPoptions);

                if (ppr.Status == PromptStatus.OK)
                {
                    DataRoadMarkings.Hochwert = ppr.Value.Y;
                    DataRoadMarkings.Rechtswert = ppr.Value.X;
                }
            }
            catch { }
        }
        /// <summary>
        /// Same as the start-point pick, but fills Hochwert2 and Rechtswert2.
        /// </summary>
        public void btnchange_Endpunkt(object sender, RoutedEventArgs e)
        {
            Editor ate = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            try
            {
                PromptPointOptions ptPoptions = new PromptPointOptions("\nEndpunkt tippen ");
                PromptPointResult ppr = ate.GetPoint(ptPoptions);

                if (ppr.Status == PromptStatus.OK)
                {
                    DataRoadMarkings.Hochwert2 = ppr.Value.Y;
                    DataRoadMarkings.Rechtswert2 = ppr.Value.X;
                }
            }
            catch { }

        }

        /// <summary>
        /// Asks the user to pick a feature line and stores its name as AlignmentName. Picking any
        /// other object repeats the prompt, while cancelling ends the loop with the name unchanged.
        /// </summary>
        public void btnchange_Elementkante(object sender, RoutedEventArgs e)
        {
            Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();

            try
            {
                bool wiederholen = true;
                while (wiederholen)
                {
                    wiederholen = false;
                    // Snap and object snap are turned off only for the pick and restored right
                    // after GetEntity, so the user's settings come back on every loop pass.
                    object snapvar = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("SNAPMODE");
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", 0);

                    object oldOSMODE = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("OSMODE");
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", 0);

                    PromptEntityOptions peo = new PromptEntityOptions("\nElementkante tippen");
                    peo.SetRejectMessage("\nElementkante tippen");

                    PromptEntityResult per = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetEntity(peo);
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", oldOSMODE);
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", snapvar);

                    if (per.Status == PromptStatus.OK)
                    {
                        Entity ent = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Entity;
                        // The object type is recognised by the text of ToString containing
                        // "FeatureLine" before the cast to FeatureLine.
                        if (ent != null && ent.ToString().Contains("FeatureLine"))
                        {
                            DataRoadMarkings.AlignmentName = (ent as FeatureLine).Name;
                        }
                        else
                        {
                            wiederholen = true;
                        }
                    }
                }
                // Committing ends the read-only transaction, and REGENALL then regenerates all
                // viewports.
                tr.Commit();
                Autodesk.AutoCAD.ApplicationServices.Core.Application.
                        DocumentManager.MdiActiveDocument.Editor.Command("REGENALL");
            }
            finally
            {
                tr?.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds the marking chosen through btnchange_VKZ. The block carrying the current ident
        /// is deleted, a new marking is created from the dialog data, the helper alignment is
        /// removed and the change mode is switched off.
        /// </summary>
        public void btnchange_createVKZ(object sender, RoutedEventArgs e)
        {
            CreateRoadPictogram.Delete_IDENT_Block(DataRoadMarkings.RoadSignFile, DataRoadMarkings.RoadMarkingsBlockIdent, true, false);                   // Ident-Block löschen. 
            CreateRoadMarkings.CreateCrossmark();                                  // Erzeuge VKZ. (Positions-Progress)
            DataRoadMarkings.DeleteAlignment2Featureline();
            Autodesk.AutoCAD.ApplicationServices.Core.Application.
                        DocumentManager.MdiActiveDocument.Editor.Command("REGENALL");
            DataRoadMarkings.Visible_VKZChange = false;
        }

        /// <summary>
        /// Lets the user pick a block reference and looks up its ident with GetVKZ using the "QUER"
        /// kind. On success the dialog fields are filled from that block and the ident is passed to
        /// the creator for a later rebuild. A pick that yields no ident asks again, cancelling
        /// leaves the loop, and exceptions are swallowed.
        /// </summary>
        public void btnchange_VKZ(object sender, RoutedEventArgs e)
        {
            string Ident_ = null;
            Editor ate = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            try
            {
                while (Ident_ == null)
                {
                    // Snap and object snap are disabled around each pick and restored before the
                    // result is evaluated, the same pattern as the feature-line pick.
                    object snapvar = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("SNAPMODE");
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", 0);

                    object oldOSMODE = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("OSMODE");
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", 0);

                    string message = "Quermarlierung tippen";

                    PromptEntityOptions peo = new PromptEntityOptions("\n" + message);
                    peo.SetRejectMessage("\n" + message);
                    // Restricts the pick to BlockReference objects, so the editor rejects other
                    // entities with the reject message.
                    peo.AddAllowedClass(typeof(BlockReference), true);

                    PromptEntityResult per = Autodesk.AutoCAD.ApplicationServices.Core.Application.
                        DocumentManager.MdiActiveDocument.Editor.GetEntity(peo);
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", oldOSMODE);
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", snapvar);

                    if (per.Status != PromptStatus.OK)
                    {
                        break;
                    }
                    Ident_ = DialogData_RoadMarkings.GetVKZ(DataRoadMarkings.RoadSignFile, per.ObjectId, "QUER");
                    if (Ident_ != null)
                    {
                        DataRoadMarkings.RoadSignFromBlock(Ident_);
                        CreateRoadMarkings.RoadMarkingsBlockIdent = Ident_;
                        break;
                    }
                }
            }
            catch { }
        }
    }
}
