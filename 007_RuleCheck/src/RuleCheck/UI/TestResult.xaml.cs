/*
 * Draws check results as annotations in the current AutoCAD drawing and moves the view to them, in
 * response to three routed commands raised from this control's WPF tree. Each handler reads a
 * Result (or a sequence of them) from the command parameter, skips results whose MinPoint and
 * MaxPoint both lie at the origin, and builds the same label from two texts (red, then green below
 * it), a rectangle around them and two lines leading back to the result's corners. OnZoom adds
 * these as temporary objects and removes them after a selection prompt. OnAddLabel and
 * OnAddLabelToGroup instead pack the entities into a block reference that stays in the drawing.
 * All handlers share ZoomWin to set the view and end on a single-selection prompt that holds the
 * user on the spot until they pick or cancel.
 */
using RuleCheck.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;


namespace RuleCheck.UI
{
    /// <summary>
    /// Interaction logic for TestResult.xaml
    /// </summary>
    public partial class TestResult : UserControl
    {
        /// <summary>
        /// Bound in the constructor to OnZoom; its command parameter must be a single Result.
        /// </summary>
        public static ICommand ZoomCommand { get; }
            = new RoutedUICommand("Zoom", "Zoom", typeof(TestResult));
        /// <summary>
        /// Bound to OnAddLabel; its command parameter must be a single Result.
        /// </summary>
        public static ICommand AddLabel { get; }
            = new RoutedUICommand("Label", "Label", typeof(TestResult));
        /// <summary>
        /// Bound to OnAddLabelToGroup; its command parameter must be an IEnumerable&lt;Result&gt;,
        /// not a single Result.
        /// </summary>
        public static ICommand AddLabelToGroup { get; }
            = new RoutedUICommand("LabelToGroup", "LabelToGroup", typeof(IEnumerable<Result>));

        #region -- ctor --

        /// <summary>
        /// The bindings are added to this control, so the commands only reach these handlers when
        /// raised from an element inside it, where routed commands bubble up.
        /// </summary>
        public TestResult()
        {
            InitializeComponent();
            this.CommandBindings.Add(new CommandBinding(ZoomCommand, OnZoom));
            this.CommandBindings.Add(new CommandBinding(AddLabel, OnAddLabel));
            this.CommandBindings.Add(new CommandBinding(AddLabelToGroup, OnAddLabelToGroup));



        }
        /// <summary>
        /// OnZoom
        /// </summary>
        public void OnZoom(object sender, ExecutedRoutedEventArgs e)
        {
            // Every exception, including a bad parameter cast, is swallowed here, so a failure
            // simply does nothing visible.
            try
            {
                var result = (Result)e.Parameter;

                // Both corners at the origin are treated as "no location", and the handler returns
                // without zooming or drawing.
                if (result.MaxPoint == Autodesk.AutoCAD.Geometry.Point3d.Origin &&
                    result.MinPoint == Autodesk.AutoCAD.Geometry.Point3d.Origin)
                {
                    return;
                }
                // Collects the ids of every temporary entity drawn below so that they can all be
                // removed together once the prompt returns.
                var objids = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();
                var ed = AcAp.DocumentManager.CurrentDocument.Editor;
                // The zoom happens before the label is drawn, so every later
                // GetCurrentView().Height reads the zoomed view and the text and padding scale
                // with it.
                ZoomWin(ed, result.MinPoint, result.MaxPoint);

                try
                {

                    // Centre of the result box, e.g. Min (0,0,0) and Max (100,40,0) give
                    // (50,20,0); the red text is placed here.
                    Autodesk.AutoCAD.Geometry.Point3d mittelpunkt = new Autodesk.AutoCAD.Geometry.Point3d((result.MinPoint.X + result.MaxPoint.X) / 2,
                        (result.MinPoint.Y + result.MaxPoint.Y) / 2,
                        (result.MinPoint.Z + result.MaxPoint.Z) / 2);
                    // Text height is a fifteenth of the view height, e.g. 800 units of view height
                    // give text about 53.3 units high.
                    var oid1 = CivilExplorer.AddTemporaryText(result.GraphicalZoomValue, mittelpunkt, "red", (ed.GetCurrentView().Height / 15));
                    var element1 = CivilExplorer.Gettext(oid1);
                    objids.Add(oid1);

                    // Drops the green text below the red by the red text's own height plus a gap
                    // of view height/80, e.g. a red text 53 high in an 800 view gives 53 + 10 =
                    // 63.
                    double offset = Math.Abs(element1.GeometricExtents.MaxPoint.Y - element1.GeometricExtents.MinPoint.Y) + (ed.GetCurrentView().Height / 80);

                    Autodesk.AutoCAD.Geometry.Point3d pointneu = new Autodesk.AutoCAD.Geometry.Point3d();
                    pointneu = new Autodesk.AutoCAD.Geometry.Point3d(mittelpunkt.X, mittelpunkt.Y - offset, mittelpunkt.Z);

                    var oid2 = CivilExplorer.AddTemporaryText(result.GraphicalZoomValue1, pointneu, "green", (ed.GetCurrentView().Height / 15));
                    var element2 = CivilExplorer.Gettext(oid2);
                    objids.Add(oid2);
                    double diagonalelement1 = element1.GeometricExtents.MinPoint.DistanceTo(element1.GeometricExtents.MaxPoint);
                    double diagonalelement2 = element2.GeometricExtents.MinPoint.DistanceTo(element2.GeometricExtents.MaxPoint);

                    var boundary1 = new Autodesk.AutoCAD.DatabaseServices.ObjectId();
                    var line2 = new Autodesk.AutoCAD.DatabaseServices.ObjectId();
                    var line3 = new Autodesk.AutoCAD.DatabaseServices.ObjectId();

                    // The rectangle's right edge comes from whichever text has the longer extents
                    // diagonal, so the box spans the wider of the two texts.
                    if (diagonalelement1 >= diagonalelement2)
                    {
                        // The box runs from the green text's lower-left to the red text's
                        // upper-right, each pushed outward by view height/80 so the frame does not
                        // touch the text.
                        Autodesk.AutoCAD.Geometry.Point2d lowerLeft = new Autodesk.AutoCAD.Geometry.Point2d(element2.GeometricExtents.MinPoint.X - ed.GetCurrentView().Height / 80 , element2.GeometricExtents.MinPoint.Y - (ed.GetCurrentView().Height / 80));
                        Autodesk.AutoCAD.Geometry.Point2d upperRigh = new Autodesk.AutoCAD.Geometry.Point2d(element1.GeometricExtents.MaxPoint.X + ed.GetCurrentView().Height / 80, element1.GeometricExtents.MaxPoint.Y + (ed.GetCurrentView().Height / 80));
                        Autodesk.AutoCAD.Geometry.Point2d upperLeft = new Autodesk.AutoCAD.Geometry.Point2d(upperRigh.X, lowerLeft.Y);
                        Autodesk.AutoCAD.Geometry.Point2d lowerRigh = new Autodesk.AutoCAD.Geometry.Point2d(lowerLeft.X, upperRigh.Y);
                        boundary1 = CivilExplorer.AddBoundaryAroundText(lowerLeft, upperLeft,lowerRigh, upperRigh);                        
                        // Both leader lines end at the point with lowerLeft.X and upperRigh.Y, at
                        // Z 0, joining the result's min and max corners to the same spot on the
                        // frame.
                        line2 = CivilExplorer.AddTemporaryLine(result.MinPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));
                        line3 = CivilExplorer.AddTemporaryLine(result.MaxPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));
                    }
                    else
                    {
                        // Green text is longer here, so the right edge is taken from its extents
                        // while the top edge still comes from the red text above it.
                        Autodesk.AutoCAD.Geometry.Point2d lowerLeft = new Autodesk.AutoCAD.Geometry.Point2d(element2.GeometricExtents.MinPoint.X - ed.GetCurrentView().Height / 80, element2.GeometricExtents.MinPoint.Y - (ed.GetCurrentView().Height / 80));
                        Autodesk.AutoCAD.Geometry.Point2d upperRigh = new Autodesk.AutoCAD.Geometry.Point2d(element2.GeometricExtents.MaxPoint.X + ed.GetCurrentView().Height / 80, element1.GeometricExtents.MaxPoint.Y + (ed.GetCurrentView().Height / 80));           
                        Autodesk.AutoCAD.Geometry.Point2d upperLeft = new Autodesk.AutoCAD.Geometry.Point2d(upperRigh.X, lowerLeft.Y);
                        Autodesk.AutoCAD.Geometry.Point2d lowerRigh = new Autodesk.AutoCAD.Geometry.Point2d(lowerLeft.X, upperRigh.Y);
                        boundary1 = CivilExplorer.AddBoundaryAroundText(lowerLeft, upperLeft, lowerRigh, upperRigh);             
                        line2 = CivilExplorer.AddTemporaryLine(result.MinPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));
                        line3 = CivilExplorer.AddTemporaryLine(result.MaxPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));
                    }
                    // Reached only if drawing succeeded; if the inner try failed earlier, only the
                    // ids added before the failure are removed later.
                    objids.Add(boundary1);
                    objids.Add(line2);
                    objids.Add(line3);
                }
                catch
                { 
                }

                // The prompt serves as a pause: it allows one pick, and its result is never read.
                Autodesk.AutoCAD.EditorInput.PromptSelectionOptions pso = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();

                pso.SingleOnly = true;

                pso.Keywords.GetDisplayString(true);

                pso.MessageForAdding = "\nObjekt ausserhalb der Normwerte";

                Autodesk.AutoCAD.Geometry.IntegerCollection subEntityIds = new Autodesk.AutoCAD.Geometry.IntegerCollection { };
                // Highlighting is done with an empty sub-entity id collection, and only when the
                // result carries highlight data.
                if (result.highlightData != null)
                {
                    result.highlightData.PerformHighlight(subEntityIds);
                }
                // Blocks until the user picks an object or cancels; only then do the cleanup steps
                // below run.
                ed.GetSelection(pso);                
                // Temporary label entities are deleted here, so nothing drawn by this handler
                // remains in the drawing.
                CivilExplorer.RemoveObjects(objids);
                result.highlightData.PerformUnHighlight(subEntityIds);
            }

            catch
            {
            }
        }
        
        /// <summary>
        /// OnAddLabel
        /// </summary>
        public void OnAddLabel(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // An invalid parameter type throws here and is swallowed by the outer catch.
                var result = (Result)e.Parameter;

                if (result.MaxPoint == Autodesk.AutoCAD.Geometry.Point3d.Origin &&
                    result.MinPoint == Autodesk.AutoCAD.Geometry.Point3d.Origin)
                {
                    return;
                }
               // Holds the entities in memory; unlike OnZoom nothing is added to the drawing until
               // CreateBlockReference receives this list.
               List<Autodesk.AutoCAD.DatabaseServices.Entity> toAdd = new List<Autodesk.AutoCAD.DatabaseServices.Entity> { };
                var ed = AcAp.DocumentManager.CurrentDocument.Editor;
                try
                {

                    Autodesk.AutoCAD.Geometry.Point3d mittelpunkt = new Autodesk.AutoCAD.Geometry.Point3d((result.MinPoint.X + result.MaxPoint.X) / 2,
                        (result.MinPoint.Y + result.MaxPoint.Y) / 2,
                        (result.MinPoint.Z + result.MaxPoint.Z) / 2);
                    // Fixed text height of 5 drawing units, independent of the view, so the label
                    // keeps one size at any zoom level.
                    var element1 = CivilExplorer.GetTemporaryText(result.GraphicalZoomValue, mittelpunkt, "red",5);
                    toAdd.Add(element1);
                    // Offset is exactly the red text's height with no extra gap, so the green text
                    // sits directly beneath it.
                    double offset = Math.Abs(element1.GeometricExtents.MaxPoint.Y - element1.GeometricExtents.MinPoint.Y);

                    Autodesk.AutoCAD.Geometry.Point3d pointneu = new Autodesk.AutoCAD.Geometry.Point3d();
                    pointneu = new Autodesk.AutoCAD.Geometry.Point3d(mittelpunkt.X, mittelpunkt.Y - offset, mittelpunkt.Z);

                    var element2 = CivilExplorer.GetTemporaryText(result.GraphicalZoomValue1, pointneu, "green", 5);
                    toAdd.Add(element2);
                    double diagonalelement1 = element1.GeometricExtents.MinPoint.DistanceTo(element1.GeometricExtents.MaxPoint);
                    double diagonalelement2 = element2.GeometricExtents.MinPoint.DistanceTo(element2.GeometricExtents.MaxPoint);
                    

                    // Same choice as in OnZoom: the text with the longer extents diagonal sets the
                    // right edge, but the box here has no padding.
                    if (diagonalelement1 >= diagonalelement2)
                    {
                        Autodesk.AutoCAD.Geometry.Point2d lowerLeft = new Autodesk.AutoCAD.Geometry.Point2d(element2.GeometricExtents.MinPoint.X, element2.GeometricExtents.MinPoint.Y);
                        Autodesk.AutoCAD.Geometry.Point2d upperRigh = new Autodesk.AutoCAD.Geometry.Point2d(element1.GeometricExtents.MaxPoint.X, element1.GeometricExtents.MaxPoint.Y);
                        Autodesk.AutoCAD.Geometry.Point2d upperLeft = new Autodesk.AutoCAD.Geometry.Point2d(upperRigh.X, lowerLeft.Y);
                        Autodesk.AutoCAD.Geometry.Point2d lowerRigh = new Autodesk.AutoCAD.Geometry.Point2d(lowerLeft.X, upperRigh.Y);

                        var boundaryEntity1 = CivilExplorer.GetBoundaryAroundText(lowerLeft, upperLeft, lowerRigh, upperRigh);

                        var boundaryEntity2 = CivilExplorer.GetTemporaryLine(result.MinPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));
                        var boundaryEntity3 = CivilExplorer.GetTemporaryLine(result.MaxPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));

                        toAdd.Add(boundaryEntity1);
                        toAdd.Add(boundaryEntity2);
                        toAdd.Add(boundaryEntity3);

                    }
                    else
                    {
                        Autodesk.AutoCAD.Geometry.Point2d lowerLeft = new Autodesk.AutoCAD.Geometry.Point2d(element2.GeometricExtents.MinPoint.X, element2.GeometricExtents.MinPoint.Y);
                        Autodesk.AutoCAD.Geometry.Point2d upperRigh = new Autodesk.AutoCAD.Geometry.Point2d(element2.GeometricExtents.MaxPoint.X, element1.GeometricExtents.MaxPoint.Y);
                        Autodesk.AutoCAD.Geometry.Point2d upperLeft = new Autodesk.AutoCAD.Geometry.Point2d(upperRigh.X, lowerLeft.Y);
                        Autodesk.AutoCAD.Geometry.Point2d lowerRigh = new Autodesk.AutoCAD.Geometry.Point2d(lowerLeft.X, upperRigh.Y);

                        var boundaryEntity1 = CivilExplorer.GetBoundaryAroundText(lowerLeft, upperLeft, lowerRigh, upperRigh);

                        var boundaryEntity2 = CivilExplorer.GetTemporaryLine(result.MinPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));
                        var boundaryEntity3 = CivilExplorer.GetTemporaryLine(result.MaxPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));

                        toAdd.Add(boundaryEntity1);
                        toAdd.Add(boundaryEntity2);
                        toAdd.Add(boundaryEntity3);
                    }

                }
                catch
                {
                }

                // Builds the block reference from whatever entities were collected, even if the
                // inner try failed part-way; the label is left in the drawing.
                var blockref = CivilExplorer.CreateBlockReference(toAdd);
                
                // The view fits the finished block reference rather than the result box, so the
                // whole label, leader lines included, is visible.
                ZoomWin(ed, blockref.GeometricExtents.MinPoint, blockref.GeometricExtents.MaxPoint);

              

                Autodesk.AutoCAD.EditorInput.PromptSelectionOptions pso = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();

                pso.SingleOnly = true;

                pso.Keywords.GetDisplayString(true);

                pso.MessageForAdding = "\nObjekt ausserhalb der Normwerte";

                // Single-pick pause as in OnZoom; nothing is removed afterwards.
                ed.GetSelection(pso);
            }

            catch
            {
            }
        }

        /// <summary>
        /// OnAddLabelToGroup
        /// </summary>
        public void OnAddLabelToGroup(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Expects a sequence of Result; a single Result here throws and is swallowed.
                var results = (IEnumerable<Result>)e.Parameter;

                // Count() enumerates the sequence; an empty one returns before the cursor is
                // changed.
                if (results.Count() == 0)
                {
                    return;
                }

                var ed = AcAp.DocumentManager.CurrentDocument.Editor;
                // The wait cursor is reset on normal completion and when no result has a location;
                // an exception caught by the outer catch leaves it set.
                Mouse.OverrideCursor = Cursors.Wait;

                // Ids of the block references created, one per located result, used to zoom to all
                // of them together.
                var boundaryObjects = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();
                foreach (var result in results)
                {
                    // A result without a location is skipped; the remaining results are still
                    // labelled.
                    if (result.MaxPoint == Autodesk.AutoCAD.Geometry.Point3d.Origin &&
                            result.MinPoint == Autodesk.AutoCAD.Geometry.Point3d.Origin)
                    {
                        continue;
                    }
                    // A fresh entity list per result, so each label becomes its own block
                    // reference.
                    List<Autodesk.AutoCAD.DatabaseServices.Entity> toAdd = new List<Autodesk.AutoCAD.DatabaseServices.Entity>{ };

                    try
                    {

                        Autodesk.AutoCAD.Geometry.Point3d mittelpunkt = new Autodesk.AutoCAD.Geometry.Point3d((result.MinPoint.X + result.MaxPoint.X) / 2,
                            (result.MinPoint.Y + result.MaxPoint.Y) / 2,
                            (result.MinPoint.Z + result.MaxPoint.Z) / 2);
                        // Same fixed-size label as OnAddLabel: 5-unit texts, green directly below
                        // red, no padding.
                        var element1 = CivilExplorer.GetTemporaryText(result.GraphicalZoomValue, mittelpunkt, "red", 5);
                        toAdd.Add(element1);
                        double offset = Math.Abs(element1.GeometricExtents.MaxPoint.Y - element1.GeometricExtents.MinPoint.Y);

                        Autodesk.AutoCAD.Geometry.Point3d pointneu = new Autodesk.AutoCAD.Geometry.Point3d();
                        pointneu = new Autodesk.AutoCAD.Geometry.Point3d(mittelpunkt.X, mittelpunkt.Y - offset, mittelpunkt.Z);

                        var element2 = CivilExplorer.GetTemporaryText(result.GraphicalZoomValue1, pointneu, "green", 5);
                        toAdd.Add(element2);

                        double diagonalelement1 = element1.GeometricExtents.MinPoint.DistanceTo(element1.GeometricExtents.MaxPoint);
                        double diagonalelement2 = element2.GeometricExtents.MinPoint.DistanceTo(element2.GeometricExtents.MaxPoint);

                        // Longer diagonal decides the right edge, as in the single-result
                        // handlers.
                        if (diagonalelement1 >= diagonalelement2)
                        {
                            Autodesk.AutoCAD.Geometry.Point2d lowerLeft = new Autodesk.AutoCAD.Geometry.Point2d(element2.GeometricExtents.MinPoint.X, element2.GeometricExtents.MinPoint.Y);
                            Autodesk.AutoCAD.Geometry.Point2d upperRigh = new Autodesk.AutoCAD.Geometry.Point2d(element1.GeometricExtents.MaxPoint.X, element1.GeometricExtents.MaxPoint.Y);
                            Autodesk.AutoCAD.Geometry.Point2d upperLeft = new Autodesk.AutoCAD.Geometry.Point2d(upperRigh.X, lowerLeft.Y);
                            Autodesk.AutoCAD.Geometry.Point2d lowerRigh = new Autodesk.AutoCAD.Geometry.Point2d(lowerLeft.X, upperRigh.Y);

                            var boundaryEntity1 = CivilExplorer.GetBoundaryAroundText(lowerLeft, upperLeft, lowerRigh, upperRigh);

                            var boundaryEntity2 = CivilExplorer.GetTemporaryLine(result.MinPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));
                            var boundaryEntity3 = CivilExplorer.GetTemporaryLine(result.MaxPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));

                            toAdd.Add(boundaryEntity1);
                            toAdd.Add(boundaryEntity2);
                            toAdd.Add(boundaryEntity3);

                        }
                        else
                        {
                            Autodesk.AutoCAD.Geometry.Point2d lowerLeft = new Autodesk.AutoCAD.Geometry.Point2d(element2.GeometricExtents.MinPoint.X, element2.GeometricExtents.MinPoint.Y);
                            Autodesk.AutoCAD.Geometry.Point2d upperRigh = new Autodesk.AutoCAD.Geometry.Point2d(element2.GeometricExtents.MaxPoint.X, element1.GeometricExtents.MaxPoint.Y);
                            Autodesk.AutoCAD.Geometry.Point2d upperLeft = new Autodesk.AutoCAD.Geometry.Point2d(upperRigh.X, lowerLeft.Y);
                            Autodesk.AutoCAD.Geometry.Point2d lowerRigh = new Autodesk.AutoCAD.Geometry.Point2d(lowerLeft.X, upperRigh.Y);

                            var boundaryEntity1 = CivilExplorer.GetBoundaryAroundText(lowerLeft, upperLeft, lowerRigh, upperRigh);

                            var boundaryEntity2 = CivilExplorer.GetTemporaryLine(result.MinPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));
                            var boundaryEntity3 = CivilExplorer.GetTemporaryLine(result.MaxPoint, new Autodesk.AutoCAD.Geometry.Point3d(lowerRigh.X, lowerRigh.Y, 0));

                            toAdd.Add(boundaryEntity1);
                            toAdd.Add(boundaryEntity2);
                            toAdd.Add(boundaryEntity3);
                        }
                    }
                    catch
                    { 
                    }
                    
                    // Called even when the inner try failed, with the entities built so far for
                    // this result.
                    var blockref = CivilExplorer.CreateBlockReference(toAdd);

                    boundaryObjects.Add(blockref.ObjectId);
                }

                // Every result lacked a location, so nothing was created; the cursor is restored
                // before leaving.
                if (boundaryObjects.Count == 0)
                {
                    Mouse.OverrideCursor = Cursors.Arrow;
                    return;
                }
                // One zoom to the combined extents of all new labels, e.g. labels spanning
                // (0,0)-(50,20) and (200,100)-(250,120) give a view over (0,0)-(250,120).
                var ext = CivilExplorer.GetGeometricExtents(boundaryObjects);
                ZoomWin(ed, ext.MinPoint, ext.MaxPoint);
                // The cursor is restored before the prompt so the user gets the normal pointer
                // while picking.
                Mouse.OverrideCursor = Cursors.Arrow;

                Autodesk.AutoCAD.EditorInput.PromptSelectionOptions pso = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();

                pso.SingleOnly = true;

                pso.Keywords.GetDisplayString(true);

                pso.MessageForAdding = "\nObjekt ausserhalb der Normwerte";

                // Single-pick pause; the created labels stay in the drawing.
                ed.GetSelection(pso);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Sets the view to the XY rectangle spanned by two corners; Z values are ignored.
        /// </summary>
        private static void ZoomWin(Autodesk.AutoCAD.EditorInput.Editor ed,
            Autodesk.AutoCAD.Geometry.Point3d min,
            Autodesk.AutoCAD.Geometry.Point3d max)
        {
            Autodesk.AutoCAD.Geometry.Point2d low = new Autodesk.AutoCAD.Geometry.Point2d(min.X, min.Y);
            Autodesk.AutoCAD.Geometry.Point2d upp = new Autodesk.AutoCAD.Geometry.Point2d(max.X, max.Y);
            var v = new Autodesk.AutoCAD.DatabaseServices.ViewTableRecord();

            // Centre is the midpoint of the two corners, e.g. low (10,20) and up (30,60) give
            // centre (20,40) with height 40 and width 20; Abs makes the corner order irrelevant.
            v.CenterPoint = low + ((upp - low) / 2);
            v.Height = Math.Abs(upp.Y - low.Y);
            v.Width = Math.Abs(upp.X - low.X);

            ed.SetCurrentView(v);                     
        }
        #endregion
    }    
}
