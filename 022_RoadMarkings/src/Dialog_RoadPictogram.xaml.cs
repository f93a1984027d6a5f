/*
 * Code-behind for a WPF dialog that places a road pictogram in the active AutoCAD drawing. One
 * DialogData_RoadPictogram serves as both the data context and DataRoadSign, and a
 * CreateRoadPictogram does the drawing work. The button handlers prompt in the drawing: one picks
 * a feature line and takes its name as AlignmentName, another picks an existing pictogram block
 * and loads its values, and the image combo box reloads the size variants for the chosen motif. OK
 * and Cancel both call SaveProp first. OK, re-create and the feature-line pick end with REGENALL.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Aec.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;

namespace RoadMarkings
{
    public partial class RoadPictogramDialog : AddinBaseDialog
    {

        /// <summary>
        /// Shared by every instance, the Stop command sets DialogResult to false. The cast of
        /// sender to this dialog holds because the constructor adds the binding to the dialog's own
        /// CommandBindings.
        /// </summary>
        public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop,
            (sender, _) =>
            {
                ((RoadPictogramDialog)sender).DialogResult = false;
            });

        /// <summary>
        /// Same object as DataContext, kept typed so the handlers reach its members without
        /// casting.
        /// </summary>
        public DialogData_RoadPictogram DataRoadSign;

        /// <summary>
        /// Its RoadSignBlockIdent names the block that btnchange_createVKZ deletes and that picking
        /// a pictogram replaces.
        /// </summary>
        public CreateRoadPictogram CreateRoadSign;
        /// <summary>
        /// Host window, looked up only once the control has loaded.
        /// </summary>
        private Window window;

        /// <summary>
        /// The base receives the add-in singleton cast to AutoCADAddin.
        /// </summary>
        public RoadPictogramDialog(DialogData_RoadPictogram dataContext1, CreateRoadPictogram dataContext2) : base((AutoCADAddin)RoadMarkings.Instance)
        {
            DataContext = dataContext1;
            DataRoadSign = dataContext1;
            CreateRoadSign = dataContext2;

            this.InitializeComponent();

            // Window.GetWindow needs the control to be inside a window, so the lookup waits for
            // Loaded.
            this.Loaded += (a, b) =>
            {
                window = Window.GetWindow(this);
                // The binding has a plain number as Source and no Path, so the window takes this
                // control's minimum size as it was at load time and does not follow later changes.
                window.SetBinding(Window.MinHeightProperty, new Binding { Source = MinHeight });
                window.SetBinding(Window.MinWidthProperty, new Binding { Source = MinWidth });
            };

            CommandBindings.Add(CancelBinding);
        }

        /// <summary>
        /// Cancel still calls DeleteAlignment2Featureline and SaveProp, so edited values persist.
        /// It then closes through the base OK path, and any exception from that call is swallowed.
        /// </summary>
        public override void OnCancel(Object sender, ExecutedRoutedEventArgs e)
        {
            DataRoadSign.DeleteAlignment2Featureline();
            DataRoadSign.SaveProp();
            try
            {
                base.OnOk(sender, e);
            }
            catch { }
        }

        /// <summary>
        /// OK is always enabled; the only check is made inside OnOk.
        /// </summary>
        public override void CanOk(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public override void OnOk(Object sender, ExecutedRoutedEventArgs e)

        {
            // SaveProp runs before validation, so values persist even when creation is refused
            // below.
            DataRoadSign.SaveProp();
            // When positioning is set to the axis choice, a secondary alignment must exist.
            // Otherwise a message is shown and the dialog stays open, because this override never
            // calls base.OnOk.
            if (DataRoadSign.Positionierung.Equals(DataRoadSign.RoadSignFile.Selection_Achse))
            {
                if (DataRoadSign.SecondaryAlignment.IsNull)
                {
                    MessageBox.Show("Erzeugung nicht möglich. Bitte Position festlegen!");
                    return;
                }
            }

            // After creation, Visible_VKZChange hides the change controls and
            // DeleteAlignment2Featureline runs before the drawing is regenerated.
            CreateRoadSign.CreateSign();
            DataRoadSign.Visible_VKZChange = false;
            DataRoadSign.DeleteAlignment2Featureline();
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.Command("REGENALL");
        }

        public void btnchange_Elementkante(object sender, RoutedEventArgs e)
        {
            // One transaction covers every pick in the loop. It is only used to read the picked
            // objects and is disposed in finally.
            Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();

            try
            {
                bool repeat = true;
                // Loops until a feature line is picked or the prompt ends. A cancel or other
                // non-OK status leaves repeat false and exits the loop.
                while (repeat == true)
                {
                    repeat = false;

                    // Snap and object snap are switched off for the pick and restored right after
                    // it, before the result is checked.
                    object someSnapState = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("SNAPMODE");
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", 0);
                    object someSnapState2 = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("OSMODE");
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", 0);
                    PromptEntityOptions peo = new PromptEntityOptions("\nElementkante tippen");
                    peo.SetRejectMessage("\nElementkante tippen");

                    PromptEntityResult per = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetEntity(peo);

                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", someSnapState2);
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", someSnapState);
                    if (per.Status == PromptStatus.OK)
                    {
                        Autodesk.Aec.DatabaseServices.Entity b = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Autodesk.Aec.DatabaseServices.Entity;
                        // The type is tested through the ToString text, then the object is cast to
                        // the Civil FeatureLine to read its name.
                        if (b != null && b.ToString().Contains("FeatureLine"))
                        {
                            DataRoadSign.AlignmentName = ((Autodesk.Civil.DatabaseServices.FeatureLine)b).Name;
                        }

                        else
                        {
                            // Any other object, including one that is not an Aec entity, starts
                            // the prompt again.
                            repeat = true;
                        }
                    }
                }
                tr.Commit();

                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.Command("REGENALL");

            }
            finally
            {
                tr?.Dispose();
            }

        }

        public void btnchange_createVKZ(object sender, RoutedEventArgs e)
        {
            // Deletes the block identified by RoadSignBlockIdent before building the sign again,
            // so the new pictogram takes its place.
            CreateRoadPictogram.Delete_IDENT_Block(DataRoadSign.RoadSignFile, CreateRoadSign.RoadSignBlockIdent, true, false);
            CreateRoadSign.CreateSign();
            DataRoadSign.DeleteAlignment2Featureline();
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.Command("REGENALL");
            DataRoadSign.Visible_VKZChange = false;
        }

        public void btnchange_VKZ(object sender, RoutedEventArgs e)
        {
            // Null means no pictogram has been read yet; the loop runs until GetVKZ returns a
            // value.
            string VKZ = null;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            try
            {
                while (VKZ == null)
                {
                    object someSnapState = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("SNAPMODE");
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", 0);
                    object someSnapState2 = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("OSMODE");
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", 0);
                    string name = "Pictogramm tippen";
                    PromptEntityOptions peo = new PromptEntityOptions("\n" + name);
                    peo.SetRejectMessage("\n" + name);
                    // Exact match, so only plain block references are accepted by the prompt.
                    peo.AddAllowedClass(typeof(BlockReference), true);

                    PromptEntityResult per = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetEntity(peo);

                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", someSnapState2);
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", someSnapState);
                    // Cancelling the pick leaves the dialog data unchanged.
                    if (per.Status != PromptStatus.OK) { return; }

                    // A block that yields no PICTOGRAM value gives null, and the prompt repeats.
                    VKZ = DialogData_RoadMarkings.GetVKZ(DataRoadSign.RoadSignFile, per.ObjectId, "PICTOGRAM");

                    if (VKZ != null)
                    {
                        // Loads the dialog values from the picked block and makes it the block
                        // that btnchange_createVKZ will delete.
                        DataRoadSign.RoadSignFromBlock(VKZ);
                        CreateRoadSign.RoadSignBlockIdent = VKZ;
                    }
                }
            }
            catch { }
        }

        public void btnChange_Images(object sender, RoutedEventArgs e)
        {
            try
            {
                // A sender that is not a ComboBox, or an item that is not a PicClass, ends in a
                // swallowed exception or a null b, so the data stays unchanged.
                object a = (sender as ComboBox).SelectedItem;
                PicClass b = null;

                if (a != null)
                {

                    try
                    {
                        b = (PicClass)a;
                    }
                    catch { }
                }

                if (b != null)
                {
                    DataRoadSign.ImageBlock = b;
                    DataRoadSign.ActMotiv = DataRoadSign.ImageBlock.Block;
                    // Refills ListMotivGroesse and Motivvarianten for the newly chosen motif.
                    DataRoadSign.RoadSignFile.CreateListMotivGroesse(DataRoadSign.ActMotiv, DataRoadSign.ListMotivGroesse, DataRoadSign.Motivvarianten);
                    // Keeps the chosen size if the new motif offers it. For example, if the new
                    // motif has two variants and neither matches the current size, the first one
                    // is selected. An empty variant list leaves MotivGroesse as it was.
                    if(!DataRoadSign.Motivvarianten.Contains(DataRoadSign.MotivGroesse) && DataRoadSign.Motivvarianten.Count > 0)
                    {
                        DataRoadSign.MotivGroesse = DataRoadSign.Motivvarianten[0];
                    }
                }
            }
            catch { }
        }

        private void listView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

    }
}
