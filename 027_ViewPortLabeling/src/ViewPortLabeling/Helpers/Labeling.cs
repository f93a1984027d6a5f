/*
 * Places a labelled coordinate grid over a paper-space viewport in the active drawing. All of the
 * work runs from the constructor: it makes or reuses a grid-symbol block, reads the viewport
 * geometry, and then builds everything else inside one transaction. That transaction computes
 * offset lines spaced by the model-space grid distances, adds labels at the selected viewport
 * corners and scale ticks where the lines meet the boundary, and inserts the symbol block at each
 * line crossing. The ids of each kind of output are passed to CivilHelper.CreateGroupAndAddIds
 * under their own group name, together with the settings.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using AutoCAD.Extensions.DatabaseServices;
using System.Runtime.CompilerServices;

namespace ViewPortLabeling.Helpers
{

    /// <summary>
    /// Class Responsible for all the Grid Calculations and Labelling
    /// </summary>
    public partial class Labeling
    {
        /// <summary>
        /// Prefix only; CreateGridBlock appends "_S" and the grid length, so each symbol size gets
        /// its own block definition.
        /// </summary>
        private const string BlockName = "ViewPortGrid";
        /// <summary>
        /// These three names are public because LabelingHelper.IsGridGroup recognises grid groups
        /// by checking whether a group name starts with one of them.
        /// </summary>
        public const string GridSymbolGroupName = "ViewPort Grid";
        public const string GridScaleGroupName = "ViewPort Scale";
        public const string GridEdgesGroupName = "ViewPort Edges";
        private ObjectId GridBlockID { get; }
        /// <summary>
        /// Holds the space that was current when the object was built; every label, tick and symbol
        /// goes into that space, not into a fixed layout.
        /// </summary>
        private ObjectId paperSpaceId { get; }

        private ViewPortGeometry vpgeometry { get; }

        private ViewPortLabeling.Model.Settings _Settings {get;}

        /// <summary>
        /// Order matters: _Settings must be set before CreateGridBlock, which reads GridLength and
        /// GridSymbol. GridBlockID, vpgeometry and paperSpaceId must all be set before CreateGrid,
        /// which uses each of them.
        /// </summary>
        public Labeling(ViewPortLabeling.Model.Settings settings)
        {
            _Settings = settings;

            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            ObjectId BlockId = CreateGridBlock();
            GridBlockID = BlockId;

            vpgeometry = new ViewPortGeometry(settings.ViewPortID);
            
            paperSpaceId = db.CurrentSpaceId;

            
            CreateGrid(db);
        }
        /// <summary>
        /// Walks every boundary crossing of both line lists and calls AddLine once for each
        /// viewport side the crossing lies on. The side decides which scale-location setting is
        /// used, and the boolean tells AddLine which list the line came from (true for
        /// HorizontalLines).
        /// </summary>
        private void AddScaleAndText(Database db, List<Line> HorizontalLines, List<Line> VerticalLines, BlockTableRecord curSpace, Transaction tr, Matrix3d PsToMs)
        {
            ObjectIdCollection AllScales = new ObjectIdCollection();
            foreach (Line l in HorizontalLines)
            {
                Point3dCollection intersctpoints = CivilHelper.GetAllIntersectionPoint(l,vpgeometry.Boundary);
                foreach (Point3d p in intersctpoints)
                {
                   // The four side tests are independent ifs, so a crossing exactly on a corner
                   // matches two sides and gets two scale marks.
                   if(vpgeometry.LeftLine.IsOn(p))
                    {
                        AddLine(db, l, p, _Settings.scaleLocationLeft, _Settings.ScaleLength, vpgeometry.Boundary,
                                curSpace, tr, true, PsToMs, AllScales);
                    }
                    if (vpgeometry.RightLine.IsOn(p))
                    {
                        AddLine(db, l, p, _Settings.scaleLocationRight, _Settings.ScaleLength, vpgeometry.Boundary,
                                curSpace, tr, true, PsToMs, AllScales);
                    }
                    if(vpgeometry.TopLine.IsOn(p))
                    {
                       
                        AddLine(db, l, p, _Settings.scaleLocationTop, _Settings.ScaleLength, vpgeometry.Boundary,
                        curSpace, tr, true, PsToMs, AllScales);
                       
                    }
                    if (vpgeometry.ButtomLine.IsOn(p))
                    {
                        AddLine(db, l, p, _Settings.scaleLocationButtom, _Settings.ScaleLength, vpgeometry.Boundary,
                        curSpace, tr, true, PsToMs, AllScales);
                    }

                }
            }
            foreach (Line l in VerticalLines)
            {
                Point3dCollection intersctpoints = CivilHelper.GetAllIntersectionPoint(l, vpgeometry.Boundary);
                foreach (Point3d p in intersctpoints)
                {
                    if (vpgeometry.LeftLine.IsOn(p))
                    {
                        AddLine(db, l, p, _Settings.scaleLocationLeft, _Settings.ScaleLength, vpgeometry.Boundary
                                , curSpace, tr, false, PsToMs, AllScales);
                    }
                    if (vpgeometry.RightLine.IsOn(p))
                    {
                        AddLine(db, l, p, _Settings.scaleLocationRight, _Settings.ScaleLength, vpgeometry.Boundary
                                , curSpace, tr,  false, PsToMs, AllScales);
                    }
                    if (vpgeometry.TopLine.IsOn(p))
                    {
                        AddLine(db, l, p, _Settings.scaleLocationTop, _Settings.ScaleLength, vpgeometry.Boundary
                                , curSpace, tr, false, PsToMs, AllScales);
                    }
                    if (vpgeometry.ButtomLine.IsOn(p))
                    {
                        AddLine(db, l, p, _Settings.scaleLocationButtom, _Settings.ScaleLength, vpgeometry.Boundary
                                , curSpace, tr, false, PsToMs, AllScales);
                    }

                }
            }
            // The group is requested even when no crossing was found, in which case the collection
            // is empty.
            CivilHelper.CreateGroupAndAddIds(db, AllScales, GridScaleGroupName
                , GridScaleGroupName, _Settings);
        }

       
        /// <summary>
        /// Each enabled corner gets a label whose attachment point is the opposite corner of the
        /// text. For example, the top-right label is attached at BottomLeft, so the text grows up
        /// and to the right, away from the viewport.
        /// </summary>
        private void AddEdgeText(Database db,BlockTableRecord curSpace, Transaction tr, Matrix3d PsToMs)
        {
            ObjectIdCollection AllScales = new ObjectIdCollection();
            if (_Settings.YesNoTopRight == Model.YesNo.Yes)
            {
                AddLabelToEdges(curSpace, AttachmentPoint.BottomLeft, tr, PsToMs, vpgeometry.TopRightInPS.To3d(), AllScales);
            }


            if (_Settings.YesNoTopLeft == Model.YesNo.Yes)
            {
                AddLabelToEdges(curSpace, AttachmentPoint.BottomRight, tr, PsToMs, vpgeometry.TopLeftInPS.To3d(), AllScales);
            }
            if (_Settings.YesNoButtomLeft == Model.YesNo.Yes)
            {
                AddLabelToEdges(curSpace, AttachmentPoint.TopRight, tr, PsToMs, vpgeometry.ButtomLeftInPS.To3d(), AllScales);
            }

            if (_Settings.YesNoButtomRight == Model.YesNo.Yes)
            {
                AddLabelToEdges(curSpace, AttachmentPoint.TopLeft, tr, PsToMs, vpgeometry.ButtomRightInPS.To3d(), AllScales);
            }
            CivilHelper.CreateGroupAndAddIds(db, AllScales, GridEdgesGroupName
                                           , GridEdgesGroupName, _Settings);
        }
        private void AddLabelToEdges(BlockTableRecord curSpace, AttachmentPoint attachmentPoint, Transaction tr, Matrix3d PsToMs, Point3d EdgePoint, ObjectIdCollection AllScales)
        {
            Point3d msPoint;
            Point3d CenterPoint = vpgeometry.CenterPoint;



            // The direction runs from the viewport centre through the corner, so the short leader
            // and the text sit diagonally outside that corner.
            Vector3d vec = CenterPoint.GetVectorTo(EdgePoint); //we need 2 point of the vector Max and Min to workout
            var normalVector = vec.GetNormal(); // Unit direction from the center outwards through the edge point
            Point3d MaxPoint = EdgePoint.Add(normalVector.MultiplyBy(_Settings.ScaleLength));
            Line New = new Line(EdgePoint, MaxPoint);
            curSpace.AppendEntity(New);
            tr.AddNewlyCreatedDBObject(New, true);
            AllScales.Add(New.ObjectId);

            // Only the corner point is mapped to model space; the leader and the text stay in
            // paper space.
            msPoint = EdgePoint.TransformBy(PsToMs);



            // Math.Round with no mode rounds halves to even, so 12.5 becomes 12 and 13.5 becomes
            // 14. A corner at model (1234.6, 5678.2) is shown as 1235 and 5678.
            double psLengthY = Math.Round(msPoint.Y);
            double psLengthX = Math.Round(msPoint.X);
            string strLengthY = psLengthY.ToString(CultureInfo.InvariantCulture);
            string strLengthX = psLengthX.ToString(CultureInfo.InvariantCulture);
            Point3d LastPointText = MaxPoint.Add((normalVector.MultiplyBy(1))); //Timing the multiply will decide verticle space between attachment point
            MText acText = new MText();
            // In MText "\P" starts a new paragraph, so this label has two lines: "RW= 1235" above
            // "HW= 5678".
            acText.Contents = "RW= " + strLengthX + @"\PHW= " + strLengthY;
            acText.Location = LastPointText;
            acText.LayerId = _Settings.Layer;
            acText.TextHeight = _Settings.TextHeight;
            acText.ShowBorders = false;
            acText.TextStyleId = _Settings.TextStyle;
            acText.Attachment = attachmentPoint;
            curSpace.AppendEntity(acText);
            tr.AddNewlyCreatedDBObject(acText, true);
            AllScales.Add(acText.ObjectId);
        }
        /// <summary>
        /// Works in its own transaction, which is committed before CreateGrid starts, so the block
        /// definition stays in the drawing even if the grid step later fails.
        /// </summary>
        private ObjectId CreateGridBlock()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            ObjectId btrID;

            using Transaction tr = db.TransactionManager.StartTransaction();
            BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
            // GridLength 5 gives the name "ViewPortGrid_S5"; an existing block with that name is
            // reused as it is, whatever symbol shape the current settings ask for.
            string blockNameWithLength = BlockName + "_S" + _Settings.GridLength;
            if (!bt.Has(blockNameWithLength))
            {
                BlockTableRecord btr = new BlockTableRecord
                {
                    Name = blockNameWithLength
                };
                btrID = bt.Add(btr);
                tr.AddNewlyCreatedDBObject(btr, true);

                btr.Origin = Point3d.Origin;

               
                    // The square option draws a cross of two lines, each running from -GridLength
                    // to +GridLength, so each arm is 2*GridLength long. The other option draws a
                    // circle whose diameter, not radius, is GridLength.
                    if (_Settings.GridSymbol == Model.GridSymbol.Square)
                    { 
                    //Horizontal Line
                    Point3d centralPointEnd = Point3d.Origin.Add(Vector3d.XAxis.MultiplyBy(_Settings.GridLength));
                    Point3d centralPointstart = Point3d.Origin.Add(Vector3d.XAxis.MultiplyBy(-_Settings.GridLength));
                    //Vertical Line

                    Point3d centralPointEndH = Point3d.Origin.Add(Vector3d.YAxis.MultiplyBy(_Settings.GridLength));
                    Point3d centralPointstartH = Point3d.Origin.Add(Vector3d.YAxis.MultiplyBy(-_Settings.GridLength));

                    Line line = new Line(centralPointstart, centralPointEnd);
                    Line line1 = new Line(centralPointstartH, centralPointEndH);

                    btr.AppendEntity(line);
                    tr.AddNewlyCreatedDBObject(line, true);
                    btr.AppendEntity(line1);
                    tr.AddNewlyCreatedDBObject(line1, true);
                    }
                    else
                    {
                         Circle circle = new Circle();
                         circle.Diameter = _Settings.GridLength;
                         circle.Center = Point3d.Origin;
                         btr.AppendEntity(circle);
                         tr.AddNewlyCreatedDBObject(circle, true);
                     }

              
                
            }
            else
            {
                btrID = bt[blockNameWithLength];
            }

            tr.Commit();
            return btrID;
        }
        /// <summary>
        /// Everything after the block is made happens in this single transaction. If any call
        /// throws, the message is shown and the transaction is disposed without Commit, so none of
        /// the lines, labels or symbols from this step are kept.
        /// </summary>
        private void CreateGrid(Database db)
        {
            try
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTableRecord msSpace = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite); //In case we need Ms Obj in future

                    BlockTableRecord curSpace = (BlockTableRecord)tr.GetObject(paperSpaceId, OpenMode.ForWrite);

                     Viewport vp = (Viewport)tr.GetObject(_Settings.ViewPortID, OpenMode.ForRead);

                    ObjectIdCollection allgrids = new ObjectIdCollection();

                    double DistanceInX = _Settings.DistanceInX;
                    double DistanceInY = _Settings.DistanceInY;
                    // PsToMs maps paper-space points to model coordinates; its inverse is used
                    // below to bring the model-space start point into paper space.
                    Matrix3d PsToMs = Transformation.GetMatrixFromPaperSpaceToModelSpace(vp);

                    // The grid spacing is given in model units and converted to paper-space
                    // length, so the offsets below are measured in the same space as the viewport
                    // boundary.
                    double griddistanceX = Transformation.GetLengthInPaperSpaceFromModelSpace(vp, DistanceInX);

                    double griddistanceY = Transformation.GetLengthInPaperSpaceFromModelSpace(vp, DistanceInY);

                    
                    Line lineY = new Line();
                    Line lineX = new Line();


                    Point3d startVector = new(_Settings.StartX, _Settings.StartY,0);
                    // The start point is rounded to whole model units before it is mapped, so grid
                    // lines pass through integer model coordinates. For example, 1003.7 becomes
                    // 1004.
                    Point3d PSStartPoint = new Point3d(Math.Round(startVector.X), Math.Round(startVector.Y), 0);
                    Point3d OriginStartingPoint = PSStartPoint.TransformBy(PsToMs.Inverse());
                    // Z is cleared so the reference lines and their offsets lie in the same plane
                    // as the boundary they are tested against.
                    OriginStartingPoint = new Point3d(OriginStartingPoint.X, OriginStartingPoint.Y, 0); //Align it to the lines



                    
                    // Both 50-unit reference lines are turned by the viewport twist angle, so the
                    // grid stays parallel to the model axes as they appear in the twisted view.
                    Vector3d dir = Vector3d.YAxis;
                    dir = dir.RotateBy(vp.TwistAngle, Vector3d.ZAxis);
                    lineY = new Line(OriginStartingPoint, OriginStartingPoint.Add(dir.MultiplyBy(50)));

                    Point3d OriginStartingPointX = OriginStartingPoint;
                    dir = Vector3d.XAxis;
                    dir = dir.RotateBy(vp.TwistAngle, Vector3d.ZAxis);
                    lineX = new Line(OriginStartingPointX, OriginStartingPoint.Add(dir.MultiplyBy(50)));

                    // verticalLines are offsets of the X-direction reference line spaced by the Y
                    // distance, and horizontalLines are offsets of the Y-direction line spaced by
                    // the X distance. They are passed to AddScaleAndText in that same order.
                    List<Line> verticalLines = CivilHelper.GetOffsetLinesNew(griddistanceY, lineX, 
                        vpgeometry.Boundary, false, tr, curSpace, vpgeometry.MaximumYPS);
                    List<Line> horizontalLines = CivilHelper.GetOffsetLinesNew(griddistanceX, lineY,
                        vpgeometry.Boundary, true, tr, curSpace, vpgeometry.MaximumXPS);
                    // Corner labels do not depend on the grid lines, so they are added even when
                    // no offset lines are found.
                    AddEdgeText(db, curSpace, tr, PsToMs);

                   if (verticalLines.Count> 0 && horizontalLines.Count> 0)
                    {
                        AddScaleAndText(db, verticalLines, horizontalLines, curSpace, tr, PsToMs);
                        //Get Intersection Points
                        List<Point3d> intersctpoints = new List<Point3d>(); //Just to create Intersection first
                        foreach (Line line1 in verticalLines)
                        {
                            foreach (Line line2 in horizontalLines)
                            {
                                Point3d interPoint = CivilHelper.GetIntersectionPointNoExtend(line1, line2);
                                // A result equal to Point3d.Origin is treated as no crossing, and
                                // no symbol is placed for it.
                                if (interPoint != Point3d.Origin)
                                {
                                    intersctpoints.Add(interPoint);

                                    //Add block
                                    allgrids.Add(CivilHelper.AddGridBlock(interPoint, vp.TwistAngle, GridBlockID, curSpace, tr));
                                }
                            }
                        }
                    }
                    CivilHelper.CreateGroupAndAddIds(db, allgrids, GridSymbolGroupName
                            , GridSymbolGroupName, _Settings);
                    tr.Commit();
                }
            }
            catch (Exception ex)
            {
                // The exception is reported to the user and not rethrown, so the constructor still
                // returns normally.
                System.Windows.MessageBox.Show(ex.Message);
            }

        }
     
    }
}
