/*
 * Code-behind for a WPF palette control that lets the user zoom to a check result or mark it in
 * the drawing with a label. Three routed commands are bound in the constructor, and each handler
 * casts the command parameter to a Result or, for the group command, to a sequence of Results. A
 * label is built from temporary entities made by CivilExplorer: a red and a green text, a frame
 * around them and two leader lines to the result's corners. These are turned into one block
 * reference, and the view is zoomed to it. Results whose MinPoint and MaxPoint both equal the
 * origin have no location and are skipped. Exceptions in every handler are swallowed, so a failure
 * ends the command without a message.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using RuleCheck.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Math = System.Math;
using Acad = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace RuleCheck.UI
{
    /// <summary>
    /// Interaction logic for TestResultPalletSet.xaml
    /// </summary>
    public partial class TestResultPalletSet : UserControl
    {
        /// <summary>
        /// Static command objects shared by every instance; the constructor binds each one to its
        /// handler on this control.
        /// </summary>
        public static ICommand ZoomCommand { get; } = new RoutedUICommand("Zoom", "Zoom", typeof(TestResultPalletSet));
        public static ICommand AddLabel { get; } = new RoutedUICommand("Label", "Label", typeof(TestResultPalletSet));
        public static ICommand AddLabelToGroup { get; } = new RoutedUICommand("LabelToGroup", "LabelToGroup", typeof(IEnumerable<Result>));

        public TestResultPalletSet()
        {
            InitializeComponent();

            CommandBindings.Add(new CommandBinding(ZoomCommand, OnZoom));
            CommandBindings.Add(new CommandBinding(AddLabel, OnAddLabel));
            CommandBindings.Add(new CommandBinding(AddLabelToGroup, OnAddLabelToGroup));
        }

        /// <summary>
        /// Zooms to the result's box; a parameter that is not a Result throws inside the try and
        /// the command ends with no effect.
        /// </summary>
        public void OnZoom(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Result result = (Result)e.Parameter;
                // Both corners at the origin mark a result without a location; a box with only one
                // corner at the origin still zooms.
                if (result.MaxPoint != Point3d.Origin || result.MinPoint != Point3d.Origin)
                {
                    Editor ed = Acad.DocumentManager.CurrentDocument.Editor;
                    ZoomWin(ed, result.MinPoint, result.MaxPoint);
                }
            }
            catch { }

        }
        public void OnAddLabel(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Result result = (Result)e.Parameter;
                if (result.MaxPoint != Point3d.Origin || result.MinPoint != Point3d.Origin)
                {
                    List<Entity> preEntities = new List<Entity>();
                    Editor ed = Acad.DocumentManager.CurrentDocument.Editor;
                    try
                    {
                        Point3d centerPoint = new Point3d();
                        // The label is centred on the middle of the result box; for example
                        // MinPoint (0,0,0) and MaxPoint (10,20,0) give (5,10,0).
                        centerPoint = new Point3d((result.MinPoint.X + result.MaxPoint.X) / 2, (result.MinPoint.Y + result.MaxPoint.Y) / 2, (result.MinPoint.Z + result.MaxPoint.Z) / 2);
                        var text = CivilExplorer.GetTemporaryText(result.GraphicalZoomValue, centerPoint, "red", 5);
                        preEntities.Add(text);
                        // The red text's height is the downward step for the green text, so the
                        // second line sits just below the first; with a red text 2.5 units tall
                        // and centre (5,10,0), the green text goes at (5,7.5,0).
                        double yValue = Math.Abs(text.GeometricExtents.MaxPoint.Y - text.GeometricExtents.MinPoint.Y);

                        
                            Point3d point = new Point3d(centerPoint.X, centerPoint.Y - yValue, centerPoint.Z);
                            var text1 = CivilExplorer.GetTemporaryText(result.GraphicalZoomValue1, point, "green", 5);
                            preEntities.Add(text1);

                            // The diagonal lengths of the two text extents decide which text sets
                            // the right edge of the frame.
                            var v1 = text.GeometricExtents.MinPoint.DistanceTo(text.GeometricExtents.MaxPoint);
                            var v2 = text1.GeometricExtents.MinPoint.DistanceTo(text1.GeometricExtents.MaxPoint);
                            if (v1 >= v2)
                            {
                                // p1 is the green text's lower-left corner and p2 the red text's
                                // upper-right, so p3 is lower-right and p4 upper-left.
                                Point2d p1 = new Point2d(text1.GeometricExtents.MinPoint.X, text1.GeometricExtents.MinPoint.Y);
                                Point2d p2 = new Point2d(text.GeometricExtents.MaxPoint.X, text.GeometricExtents.MaxPoint.Y);
                                Point2d p3 = new Point2d(p2.X, p1.Y);
                                Point2d p4 = new Point2d(p1.X, p2.Y);
                                var boundary = CivilExplorer.GetBoundaryAroundText(p1, p3, p4, p2);
                                // Both leader lines run from the result box corners to the frame's
                                // upper-left corner, drawn at Z 0 whatever the result's elevation.
                                var line1 = CivilExplorer.GetTemporaryLine(result.MinPoint, new Point3d(p4.X, p4.Y, 0));
                                var line2 = CivilExplorer.GetTemporaryLine(result.MaxPoint, new Point3d(p4.X, p4.Y, 0));
                                preEntities.Add(boundary);
                                preEntities.Add(line1);
                                preEntities.Add(line2);
                            }
                            else
                            {
                                Point2d p1 = new Point2d(text1.GeometricExtents.MinPoint.X, text1.GeometricExtents.MinPoint.Y);
                                // Here the green text has the longer diagonal, so only the X of
                                // the right edge comes from it; the top still comes from the red
                                // text.
                                Point2d p2 = new Point2d(text1.GeometricExtents.MaxPoint.X, text.GeometricExtents.MaxPoint.Y);
                                Point2d p3 = new Point2d(p2.X, p1.Y);
                                Point2d p4 = new Point2d(p1.X, p2.Y);
                                var boundary = CivilExplorer.GetBoundaryAroundText(p1, p3, p4, p2);
                                var line1 = CivilExplorer.GetTemporaryLine(result.MinPoint, new Point3d(p4.X, p4.Y, 0));
                                var line2 = CivilExplorer.GetTemporaryLine(result.MaxPoint, new Point3d(p4.X, p4.Y, 0));
                                preEntities.Add(boundary);
                                preEntities.Add(line1);
                                preEntities.Add(line2);
                            }

                        
                        
                    }
                    catch { }

                    // Entities created before a failure in the inner try still go into the block;
                    // the view then zooms to the block's extents.
                    BlockReference blockRef = CivilExplorer.CreateBlockReference(preEntities);
                    
                    ZoomWin(ed, blockRef.GeometricExtents.MinPoint, blockRef.GeometricExtents.MaxPoint);

                }
            }
            catch { }

        }
        public void OnAddLabelToGroup(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Result> results = (IEnumerable<Result>)e.Parameter;
                // An empty sequence returns before the wait cursor is set, so no cursor reset is
                // needed on that path.
                if (results.Count() == 0)
                {
                    return;
                }
                Editor ed = Acad.DocumentManager.CurrentDocument.Editor;
                Mouse.OverrideCursor = Cursors.Wait;
                // Collects each label block's id so the view can zoom once to all labels instead
                // of once per result.
                ObjectIdCollection blockIdCollection = new ObjectIdCollection();
                foreach (Result result in results)
                {
                    // Only located results get a label; the others add nothing to the collection.
                    if (result.MaxPoint != Point3d.Origin || result.MinPoint != Point3d.Origin)
                    {
                        List<Entity> preEntities = new List<Entity>();

                        try
                        {
                            Point3d centerPoint = new Point3d();
                            centerPoint = new Point3d((result.MinPoint.X + result.MaxPoint.X) / 2, (result.MinPoint.Y + result.MaxPoint.Y) / 2, (result.MinPoint.Z + result.MaxPoint.Z) / 2);
                            var text = CivilExplorer.GetTemporaryText(result.GraphicalZoomValue, centerPoint,  "red",5);
                            preEntities.Add(text);
                            double yValue = Math.Abs(text.GeometricExtents.MaxPoint.Y - text.GeometricExtents.MinPoint.Y);

                            Point3d point = new Point3d(centerPoint.X, centerPoint.Y - yValue, centerPoint.Z);
                            var text1 = CivilExplorer.GetTemporaryText(result.GraphicalZoomValue1, point, "green", 5);
                            preEntities.Add(text1);

                            var v1 = text.GeometricExtents.MinPoint.DistanceTo(text.GeometricExtents.MaxPoint);
                            var v2 = text1.GeometricExtents.MinPoint.DistanceTo(text1.GeometricExtents.MaxPoint);
                            if (v1 >= v2)
                            {
                                Point2d p1 = new Point2d(text1.GeometricExtents.MinPoint.X, text1.GeometricExtents.MinPoint.Y);
                                Point2d p2 = new Point2d(text.GeometricExtents.MaxPoint.X, text.GeometricExtents.MaxPoint.Y);
                                Point2d p3 = new Point2d(p2.X, p1.Y);
                                Point2d p4 = new Point2d(p1.X, p2.Y);
                                var boundary = CivilExplorer.GetBoundaryAroundText(p1, p3, p4, p2);
                                var line1 = CivilExplorer.GetTemporaryLine(result.MinPoint, new Point3d(p4.X, p4.Y, 0));
                                var line2 = CivilExplorer.GetTemporaryLine(result.MaxPoint, new Point3d(p4.X, p4.Y, 0));
                                preEntities.Add(boundary);
                                preEntities.Add(line1);
                                preEntities.Add(line2);
                            }
                            else
                            {
                                Point2d p1 = new Point2d(text1.GeometricExtents.MinPoint.X, text1.GeometricExtents.MinPoint.Y);
                                Point2d p2 = new Point2d(text1.GeometricExtents.MaxPoint.X, text.GeometricExtents.MaxPoint.Y);
                                Point2d p3 = new Point2d(p2.X, p1.Y);
                                Point2d p4 = new Point2d(p1.X, p2.Y);
                                var boundary = CivilExplorer.GetBoundaryAroundText(p1, p3, p4, p2);
                                var line1 = CivilExplorer.GetTemporaryLine(result.MinPoint, new Point3d(p4.X, p4.Y, 0));
                                var line2 = CivilExplorer.GetTemporaryLine(result.MaxPoint, new Point3d(p4.X, p4.Y, 0));
                                preEntities.Add(boundary);
                                preEntities.Add(line1);
                                preEntities.Add(line2);
                            }
                        }
                        catch { }

                        // One block per result, built the same way as in OnAddLabel.
                        BlockReference blockRef = CivilExplorer.CreateBlockReference(preEntities);
                        blockIdCollection.Add(blockRef.ObjectId);
                        
                    }
                }
                // The combined extents of all label blocks give one view that shows every label.
                var ext = CivilExplorer.GetGeometricExtents(blockIdCollection);
                ZoomWin(ed, ext.MinPoint, ext.MaxPoint);
            }
            catch { }
            // Placed after the catch, so the arrow cursor returns even when a label or the zoom
            // throws.
            Mouse.OverrideCursor = Cursors.Arrow;// Set the default cursor
        }

        /// <summary>
        /// Sets the current view to the XY rectangle spanned by the two points, with Z ignored. The
        /// centre is the midpoint, and width and height are the absolute spans; for example (0,0)
        /// and (10,20) give centre (5,10), width 10 and height 20.
        /// </summary>
        private static void ZoomWin(Editor ed, Point3d min, Point3d max)
        {
            Point2d minPoint = new Point2d(min.X, min.Y);
            Point2d maxPoint = new Point2d(max.X, max.Y);
            ViewTableRecord view = new ViewTableRecord();
            view.CenterPoint = minPoint + (maxPoint - minPoint) / 2;
            view.Height = Math.Abs(maxPoint.Y - minPoint.Y);
            view.Width = Math.Abs(maxPoint.X - minPoint.X);
            ed.SetCurrentView(view);
        }

    }
}
