/*
 * Lets the user link GAEB items from an import view model to drawing objects and remove those
 * links again. Routed commands from the dialog's XAML carry an ItemViewModel as their parameter.
 * The constructor binds each command to a handler that prompts the AutoCAD editor for a selection
 * limited by GetSelectionFilter. Corridors get a further CorridorDialog step that chooses which
 * subassemblies and codes receive the properties. The header button cycles how far the category
 * tree is expanded, and cancelling through a button deletes the properties written for the whole
 * import view model.
 */
using AutoCAD.Extensions.UI.Runtime;
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using GaebImport.Model.Common;
using GaebImport.Model.Helpers;
using GaebImport.Model.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Autodesk.AutoCAD.EditorInput;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GaebImport.UI
{
    /// <summary>
    /// Interaction logic for ImportDialog.xaml
    /// </summary>
    public partial class ImportDialog : AddinBaseDialog
    {


        #region Properties 
        /// <summary>
        /// Routed command that starts picking objects to attach an item to; the constructor binds
        /// it to Picker_Click, which casts the parameter directly, so it must be an ItemViewModel.
        /// </summary>
        public static ICommand SelectCommand { get; } 
            = new RoutedUICommand("item", "item", typeof(ItemViewModel));

        /// <summary>
        /// Routed command bound to Picker_DeleteClick; removes the item from objects the user
        /// picks.
        /// </summary>
        public static ICommand DeleteSelectedCommand { get; }
            = new RoutedUICommand("item", "item", typeof(ItemViewModel));
        /// <summary>
        /// Routed command bound to Picker_DeletePositionClick; removes the item from the ids in IDS
        /// without a pick prompt.
        /// </summary>
        public static ICommand DeletePositionCommand { get; }
            = new RoutedUICommand("item", "item", typeof(ItemViewModel));
        #endregion



        #region fields
        /// <summary>
        /// The same instance that is set as DataContext, kept typed so handlers can reach
        /// Categories and pass it to DeleteProperties.
        /// </summary>
        private ImportViewModel _ImportViewModel;
        #endregion

        #region Konstruktor
        public ImportDialog(ImportViewModel importViewModel)
            : base(GaebImportAddin.Instance)
        {
            InitializeComponent();
            DataContext = importViewModel;
            _ImportViewModel = importViewModel;

            // The bindings live on the dialog, so the commands only execute when raised from
            // elements inside this window.
            CommandBindings.Add(new CommandBinding(SelectCommand, Picker_Click));
            CommandBindings.Add(new CommandBinding(DeleteSelectedCommand, Picker_DeleteClick));
            CommandBindings.Add(new CommandBinding(DeletePositionCommand, Picker_DeletePositionClick));

        }

        #endregion

    

        #region Events

        /// <summary>
        /// Cycles the three-level category tree through collapsed, two levels open, all open and
        /// back. Trace: from all collapsed, each top category toggles to open, its children open,
        /// and third-level nodes stay closed; that state passes IsCloseAllItems, so the next click
        /// opens everything; with the third level open, the check fails and every level is
        /// collapsed.
        /// </summary>
        private void LabelHeaderButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsCloseAllItems(_ImportViewModel.Categories))
            {
                OpenAllItems(_ImportViewModel.Categories);
                return;
            }

            foreach (var item in _ImportViewModel.Categories)
            {
                // Each top category toggles on its own state, so a mixed tree flips per category
                // rather than to one common state.
                var IsSelectedItem = !item.IsExpanded;
                item.IsExpanded = IsSelectedItem;

                foreach (var item1 in item.Categories)
                {
                    item1.IsExpanded = IsSelectedItem;
                    foreach (var item2 in item1.Categories)
                    {
                        // Both branches leave an open third-level node closed and leave closed
                        // nodes unchanged, so after this loop no third-level node is expanded.
                        if (item2.IsExpanded && IsSelectedItem)
                            item2.IsExpanded = false;
                        else if (item2.IsExpanded)
                            item2.IsExpanded = IsSelectedItem;
                    }
                }
            }
        }

        /// <summary>
        /// True when top and second levels are all expanded and no third level is; All is true on
        /// an empty collection, so an empty tree counts as matching and OpenAllItems then does
        /// nothing.
        /// </summary>
        private bool IsCloseAllItems(IEnumerable<CategoryViewModel> categories)
        {
            return (
                categories.All(c => c.IsExpanded && c.Categories.All(c1 => c1.IsExpanded && c1.Categories.All(c2 => !c2.IsExpanded)
              )));
        }

        private void OpenAllItems(IEnumerable<CategoryViewModel> categories)
        {
            var IsSelectedItem = true;
            foreach (var item in categories)
            {
                item.IsExpanded = IsSelectedItem;

                foreach (var item1 in item.Categories)
                {
                    item1.IsExpanded = IsSelectedItem;
                    foreach (var item2 in item1.Categories)
                    {
                        item2.IsExpanded = IsSelectedItem;
                    }
                }
            }
        }


        /// <summary>
        /// For each selected object, corridors go through CorridorHandler and its dialog; every
        /// other object gets the item's properties with all code fields empty and the flag set to
        /// false.
        /// </summary>
        private void Picker_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var itemViewModel = (ItemViewModel)e.Parameter;
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            // The prompt only accepts the classes listed in GetSelectionFilter; on cancel or an
            // empty pick the status is not OK and nothing is written.
            PromptSelectionResult psrSS = doc.Editor.GetSelection(GetSelectionFilter());

            if (psrSS.Status == PromptStatus.OK)
            {
                foreach (SelectedObject SelObj in psrSS.Value)
                {
                    if (SelObj == null)
                        continue;

                    // Compares DXF class names to tell corridors apart without opening the object
                    // in a transaction.
                    if (SelObj.ObjectId.ObjectClass.DxfName == Corridor.GetClass(typeof(Corridor)).DxfName)
                    {
                        CorridorHandler(itemViewModel, SelObj.ObjectId);
                    }
                    else
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        // Exceptions for a single object are swallowed so the remaining objects in
                        // the selection are still processed.
                        try
                        {
                            GaebExtendedDataProperties.AddPropertySetDefination(SelObj.ObjectId, new GaebProperties(itemViewModel, "", "", "", "", "", "", "", ""), false);
                        }
                        catch
                        { }
                        Mouse.OverrideCursor = Cursors.Arrow;
                    }
                }
                // Restores the cursor after the loop as well, since the corridor path resets it
                // only inside CorridorHandler.
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }
        /// <summary>
        /// Shows CorridorDialog for one corridor, then walks the chosen tree (description, side,
        /// baseline region, applied assembly, subassembly, shape, link and point code) and writes
        /// the item's properties to the corridor and to matching corridor solids for each checked
        /// node.
        /// </summary>
        private void CorridorHandler(ItemViewModel itemViewModel, ObjectId CorridorID)
        {
            // Example: LabelText "Earthworks" and Position "01.02" give the label "Earthworks -
            // 01.02".
            string label = itemViewModel.LabelText + " - " + itemViewModel.Position;
            CorridorViewModel Model = new CorridorViewModel(CorridorID, label, itemViewModel.CorridorSortBy);

            var dlg = new CorridorDialog(Model);
            Application.ShowModalWindow(dlg);
            // Only an explicit false aborts; a null DialogResult continues.
            if (dlg.DialogResult == false)
                return;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Solids are fetched once and narrowed to corridors whose name contains the first
                // tree object's name; an empty AllObjects makes First throw, which the catch below
                // swallows, so nothing is written.
                var solids = CivilHelper.GetCorridorSolids().ToList()
                    .Where(s => s.Value.CorridorName.Contains(Model.AllObjects.First().Name)).ToList();

                foreach (var descriptionItem in Model.AllObjects)
                {
                    foreach (var rigthside in descriptionItem.ChildObjects)
                    {
                        foreach (var baselineregion in rigthside.ChildObjects)
                        {
                            foreach (var appliedassembly in baselineregion.ChildObjects)
                            {
                                foreach (var subassembly in appliedassembly.ChildObjects)
                                {
                                    // One GaebProperties per subassembly, carrying the assembly
                                    // and subassembly names and handles; the code fields are
                                    // overwritten before each write below.
                                    GaebProperties gaebPro = new GaebProperties(itemViewModel, subassembly.PropertyType.ToString(),
                                              appliedassembly.Name, subassembly.Name, appliedassembly.ObjectHandle.ToString(),
                                              subassembly.ObjectHandle.ToString(), "", "", "");
                                    if (subassembly.IsChecked)
                                    {
                                        // A checked subassembly matches solids by subassembly
                                        // handle, region name and assembly name, regardless of
                                        // code.
                                        var solidsForDefault = solids
                                            .Where(s => s.Value.SubassemblyHandle == subassembly.ObjectHandle.ToString()
                                            && s.Value.RegionName == baselineregion.Name
                                            && s.Value.AssemblyName == appliedassembly.Name);
                                        // The properties go on the corridor itself as well as on
                                        // each matching solid, with the flag set to true.
                                        GaebExtendedDataProperties.AddPropertySetDefination(CorridorID, gaebPro, true);
                                        foreach (var solid in solidsForDefault)
                                            GaebExtendedDataProperties.AddPropertySetDefination(solid.Key, gaebPro, true);

                                    }
                                    foreach (var shapeCode in subassembly.ChildObjects)
                                    {
                                        if (shapeCode.IsChecked)
                                        {
                                            // Link and point codes are cleared so a shape-level
                                            // write does not carry values left over from an
                                            // earlier link or point iteration.
                                            gaebPro.ShapeCode = shapeCode.Name;
                                            gaebPro.LinkCode = "";
                                            gaebPro.PointCode = "";
                                            // At shape level and below, solids must also match the
                                            // shape code's name in CodeName.
                                            var solidsForDefault = solids
                                                .Where(s => s.Value.SubassemblyHandle == subassembly.ObjectHandle.ToString()
                                                && s.Value.RegionName == baselineregion.Name
                                                && s.Value.AssemblyName == appliedassembly.Name
                                                && s.Value.CodeName == shapeCode.Name);
                                            GaebExtendedDataProperties.AddPropertySetDefination(CorridorID, gaebPro, true);
                                            foreach (var solid in solidsForDefault)
                                                GaebExtendedDataProperties.AddPropertySetDefination(solid.Key, gaebPro, true);

                                        }

                                        foreach (var linkCode in shapeCode.ChildObjects)
                                        {
                                            if (linkCode.IsChecked)
                                            {
                                                gaebPro.ShapeCode = shapeCode.Name;
                                                gaebPro.LinkCode = linkCode.Name;
                                                gaebPro.PointCode = "";

                                                // Link-level writes use the same solid match as the
                                                // shape level; only the LinkCode field differs.
                                                var solidsForDefault = solids
                                                   .Where(s => s.Value.SubassemblyHandle == subassembly.ObjectHandle.ToString()
                                                   && s.Value.RegionName == baselineregion.Name
                                                   && s.Value.AssemblyName == appliedassembly.Name
                                                   && s.Value.CodeName == shapeCode.Name);
                                                GaebExtendedDataProperties.AddPropertySetDefination(CorridorID, gaebPro, true);
                                                foreach (var solid in solidsForDefault)
                                                    GaebExtendedDataProperties.AddPropertySetDefination(solid.Key, gaebPro, true);

                                            }

                                            foreach (var pointCode in linkCode.ChildObjects)
                                            {
                                                if (pointCode.IsChecked)
                                                {
                                                    gaebPro.ShapeCode = shapeCode.Name;
                                                    gaebPro.LinkCode = linkCode.Name;
                                                    gaebPro.PointCode = pointCode.Name;

                                                    // Point-level writes again match on the shape code's
                                                    // name, with all three code fields filled.
                                                    var solidsForDefault = solids
                                                         .Where(s => s.Value.SubassemblyHandle == subassembly.ObjectHandle.ToString()
                                                         && s.Value.RegionName == baselineregion.Name
                                                         && s.Value.AssemblyName == appliedassembly.Name
                                                         && s.Value.CodeName == shapeCode.Name);
                                                    GaebExtendedDataProperties.AddPropertySetDefination(CorridorID, gaebPro, true);
                                                    foreach (var solid in solidsForDefault)
                                                        GaebExtendedDataProperties.AddPropertySetDefination(solid.Key, gaebPro, true);
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            { }
            finally
            {
                // Runs even after an exception or early failure, so the wait cursor is never left
                // active.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Builds an OR group of DXF class names so the selection prompt only accepts these AutoCAD
        /// and Civil 3D classes.
        /// </summary>
        SelectionFilter GetSelectionFilter()
        {
            return new SelectionFilter(new TypedValue[]
            {
                new TypedValue((int)DxfCode.Operator, "<OR"),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Circle)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Line)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Polyline3d)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Polyline)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Polyline2d)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(FeatureLine)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Arc)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Hatch)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(CogoPoint)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Parcel)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Pipe)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Structure)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(PressurePipe)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(PressureFitting)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Solid3d)).DxfName),
                new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Corridor)).DxfName),
                new TypedValue((int)DxfCode.Operator, "OR>")
            });
        }

        /// <summary>
        /// Removes the given item's properties from each picked object inside one transaction.
        /// </summary>
        private void Picker_DeleteClick(object sender, ExecutedRoutedEventArgs e)
        {
            // Uses as, so a parameter that is not an ItemViewModel arrives at RemoveSepecificItem
            // as null.
            var itemViewModel = e.Parameter as ItemViewModel;
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            PromptSelectionResult psrSS = doc.Editor.GetSelection(GetSelectionFilter());

            if (psrSS.Status == PromptStatus.OK)
            {
                SelectionSet acSSet = psrSS.Value;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (SelectedObject acSSObj in acSSet)
                        {
                            if (acSSObj != null)
                            {
                                {
                                    // Failures on one object are ignored so the others in the set
                                    // are still processed.
                                    try
                                    {
                                        GaebExtendedDataProperties.RemoveSepecificItem(ta, acSSObj.ObjectId, itemViewModel);
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    catch { }
                    // Commits even when the loop throws, keeping whatever removals succeeded
                    // before the error.
                    ta.Commit();
                }
            }
        }
        /// <summary>
        /// Removes the item from every id in IDS in one transaction; unlike the other handlers
        /// there is no selection prompt and no exception handling, so one failing id stops the loop
        /// and aborts the transaction.
        /// </summary>
        private void Picker_DeletePositionClick(object sender, ExecutedRoutedEventArgs e)
        {
            var itemViewModel = e.Parameter as ItemViewModel;
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                foreach (var item in IDS)
                    GaebExtendedDataProperties.RemoveSepecificItem(ta, item, itemViewModel);
                ta.Commit();
            }
        }

        /// <summary>
        /// When the cancel comes from a Button, it first deletes the properties for the whole
        /// import view model, then closes through the base handler.
        /// </summary>
        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            // Exact type comparison, so only a plain Button matches; a subclass of Button or any
            // other cancel source skips the deletion.
            if ((e.OriginalSource).GetType() == typeof(Button))
            {
                Mouse.OverrideCursor = Cursors.Wait;

                try
                {
                    // Errors are swallowed so the dialog still closes even if deleting the
                    // properties fails.
                    GaebExtendedDataProperties.DeleteProperties(_ImportViewModel);

                }
                catch
                {
                }
                Mouse.OverrideCursor = Cursors.Arrow;

            }
            // Always reached, whether or not properties were deleted.
            base.OnCancel(sender, e);

        }

        #endregion

    }
}
