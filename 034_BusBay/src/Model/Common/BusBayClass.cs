/*
 * Defines a bus bay's shape and turns it into Civil 3D alignment geometry beside a main alignment.
 * BayDefination holds four fillet radii, the lengths a, l and b, and the offset t. BusBayMain
 * pairs it with side, direction, start station and the main alignment, and can be rebuilt from
 * stored extension-dictionary values. CreatePolyline builds the outline. TrackMouse calls it on
 * each cursor move to redraw a transient preview and record PickedStation, while UpdataBusBay and
 * EditBusBay call it inside a caller's transaction and copy the result into an existing alignment
 * through a temporary one.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using BusBay.Model.Model;
using System;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace BusBay.Model.Common
{
    public class BayDefination
    {
        public string Name { get; set; }
        /// <summary>
        /// R1 to R4 are the fillet radii CreatePolyline applies, in order along the outline, at the
        /// taper start, taper end, bay end and return corners.
        /// </summary>
        public double R1 { get; set; }
        public double R2 { get; set; }
        public double R3 { get; set; }
        public double R4 { get; set; }
        /// <summary>
        /// a is the station length of the entry taper, l the run at offset t, b the station length
        /// of the exit taper, and t the lateral offset from the main alignment.
        /// </summary>
        public double a { get; set; }
        public double b { get; set; }
        public double l { get; set; }
        public double t { get; set; }

        /// <summary>
        /// Arguments come in the order a, l, b, t, which differs from the declaration order of the
        /// properties (a, b, l, t).
        /// </summary>
        public BayDefination(string name, double r1, double r2, double r3, double r4, double A, double L, double B, double T)
        {
            R1 = r1;
            R2 = r2;
            R3 = r3;
            R4 = r4;
            a = A;
            b = B;
            l = L;
            t = T;
            Name = name;
        }

        /// <summary>
        /// Leaves Name null and every dimension zero; the extension-dictionary constructor then
        /// fills it field by field.
        /// </summary>
        public BayDefination()
        {
            R1 = 0;
            R2 = 0;
            R3 = 0;
            R4 = 0;
            a = 0;
            b = 0;
            l = 0;
            t = 0;
        }


        /// <summary>
        /// Mirrors the bay end for end: R1 swaps with R4, R2 with R3 and a with b, while l and t
        /// stay. Applying it twice restores the original values, which CreatePolyline relies on.
        /// Example: R1=15, R4=30, a=20, b=10 becomes R1=30, R4=15, a=10, b=20.
        /// </summary>
        public void ChangeToOppositeDirection()
        {
            double tempR1 = R1;
            double tempR2 = R2;
            double tempR3 = R3;
            double tempR4 = R4;
            double tempA = a;
            double tempB = b;

            R1 = tempR4;
            R2 = tempR3;
            R3 = tempR2;
            R4 = tempR1;
            a = tempB;
            b = tempA;
        }

        /// <summary>
        /// Value equality over Name and all eight dimensions; an instance of a derived type never
        /// equals one of this type because the runtime types must match exactly.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            BayDefination other = (BayDefination)obj;
            return other.Name == Name && 
                   other.R1 == R1 && 
                   other.R2 == R2 && 
                   other.R3 == R3 && 
                   other.R4 == R4 && 
                   other.a == a && 
                   other.b == b && 
                   other.l == l && 
                   other.t == t;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public partial class BusBayMain
    {
        /// <summary>
        /// CreatePolyline mutates this object in place for left-side or opposite-direction bays and
        /// mirrors it back before returning.
        /// </summary>
        public BayDefination Bay { get; set; }
        public Side Side { get; set; }
        public YesNO DynamicLink { get; set; }
        public Direction Direction { get; set; }
        /// <summary>
        /// Station last picked by TrackMouse or restored from storage; UpdataBusBay and EditBusBay
        /// build the bay from it.
        /// </summary>
        public double PickedStation { get; set; } = 0;
        /// <summary>
        /// Preview polyline reused by TrackMouse: CreatePolyline resets and refills it on every
        /// cursor move, then the transient manager redraws it.
        /// </summary>
        Polyline polyline1;
        /// <summary>
        /// Main alignment used by TrackMouse for station lookups; while it is unset, the exception
        /// raised in TrackMouse is caught and no preview appears.
        /// </summary>
        Alignment alignment;



        /// <summary>
        /// The transient manager is captured here so TrackMouse can update the preview; the plain
        /// ObjectId is cast to the typed alignment id.
        /// </summary>
        public BusBayMain(BayDefination bay, Side side, double startStation,Direction direction, ObjectId alignmentID, YesNO dynamicLink)
        {
            tm = TransientManager.CurrentTransientManager;
            Bay = bay;
            Side = side;
            PickedStation = startStation;
            Direction = direction;
            AlignmentID = (AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment>)alignmentID;
            DynamicLink = dynamicLink;
        }

        /// <summary>
        /// Rebuilds a bay from its stored extension dictionary. The keys must match those written
        /// when the bay was saved.
        /// </summary>
        public BusBayMain(AutoCAD.Extensions.DatabaseServices.ExtensionDictionary busbayData)
        {
            tm = TransientManager.CurrentTransientManager;
            Bay = new BayDefination();
            Bay.Name = busbayData.Get<string>("Name");
            Bay.R1 = busbayData.Get<double>("R1");
            Bay.R2 = busbayData.Get<double>("R2");
            Bay.R3 = busbayData.Get<double>("R3");
            Bay.R4 = busbayData.Get<double>("R4");
            Bay.a = busbayData.Get<double>("a");
            Bay.l = busbayData.Get<double>("l");
            Bay.b = busbayData.Get<double>("b");
            Bay.t = busbayData.Get<double>("t");

            // Enums are stored as ints and cast back, so the stored numbers must keep mapping to
            // the same members.
            Side = (Side)busbayData.Get<int>("Side");
            Direction = (Direction)busbayData.Get<int>("Direction");
            DynamicLink = (YesNO)busbayData.Get<int>("DynamicLink");
            PickedStation = busbayData.Get<double>("PickedStation");
            AlignmentID = (AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment>)busbayData.Get<ObjectId>("AlignmentID");
        }

        public void TrackMouse(object sender, PointMonitorEventArgs e)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                Point3d pickpoint = e.Context.RawPoint;
                double cStation = double.NaN, cOffset = double.NaN;
                // The cursor is projected without extending the alignment, so positions beyond
                // either end clamp to the nearest end and the station stays within the alignment's
                // range.
                Point3d closePoint = alignment.GetClosestPointTo(pickpoint, false);
                alignment.StationOffset(closePoint.X, closePoint.Y, ref cStation, ref cOffset);
                CreatePolyline(cStation, Bay, Side, Direction, polyline1, alignment);
                // The tooltip shows the station rounded to two decimals in invariant culture, e.g.
                // 123.456 shows as 123.46.
                e.AppendToolTipText("\n Busbay Start Station: "+Convert.ToString(Math.Round(cStation,2),System.Globalization.CultureInfo.InvariantCulture));
                tm.UpdateTransient(polyline1, new IntegerCollection());
                // Stored only after the preview is updated; if an earlier step throws, the
                // exception is caught and PickedStation keeps its previous value.
                PickedStation = cStation;
            }
            catch (Exception e2)
            {

            }
        }

        public void CreatePolyline(double StartStation, BayDefination bay, Side side, Direction direction,Polyline PLine,Alignment MainAlignment)
        {
            // Left-side or opposite-direction bays are drawn from the mirrored definition. The
            // same condition at the end mirrors it back, and because exceptions in between are
            // caught, that restore still runs.
            if (direction == Direction.OppositeDirection || side == Side.Left)
            {
                bay.ChangeToOppositeDirection();
            }
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                // tPLine is a throwaway draft used only to learn how far along the alignment the
                // R1 fillet arc reaches.
                Polyline tPLine = new Polyline();




                double x1 = double.NaN;
                double y1 = double.NaN;
                MainAlignment.PointLocation(StartStation, 0, ref x1, ref y1);
                tPLine.AddVertexAt(0, new Point2d(x1,y1), 0,0,0); //  start point

                double x11 = double.NaN;
                double y11 = double.NaN;
                // A 5-unit straight lead-in before the taper gives the R1 fillet room to form on
                // the draft.
                MainAlignment.PointLocation(StartStation + 5, 0, ref x11, ref y11);
                // end keeps the start-station point; the finished outline is later moved so its
                // first vertex lands on it.
                Point3d end = new Point3d(x1,y1,0);
                tPLine.AddVertexAt(1, new Point2d(x11, y11),0,0,0);


                double x2 = double.NaN;
                double y2 = double.NaN;
                if (side == Side.Right)
                {
                    // The taper end sits a past the lead-in, at offset +t for the right side and
                    // -t otherwise.
                    MainAlignment.PointLocation(StartStation + 5 + bay.a, bay.t, ref x2, ref y2); 
                }
                else
                {
                    MainAlignment.PointLocation(StartStation + 5 + bay.a, -bay.t, ref x2, ref y2);
                }
                Point3d endp = new Point3d(x2, y2, 0);
                tPLine.AddVertexAt(2, new Point2d(endp.X, endp.Y),0,0,0);



                //Add Fillet at Second Point
                Extension.FilletAt(tPLine, 1, bay.R1, true);


                //Explode polyline to get arc properties.
                DBObjectCollection ExplodeCurve = new DBObjectCollection();
                // Exploding yields the draft's segments; the loop keeps the last Arc found, and if
                // none is found arc1 stays a new, empty Arc.
                tPLine.Explode(ExplodeCurve);

                Arc arc1 = new Arc();
                foreach (var itm in ExplodeCurve)
                {
                    if (itm.GetType() == typeof(Arc))
                    {
                        arc1 = itm as Arc;
                    }
                }

                Point3d midpoint = arc1.GetPointAtDist(arc1.Length / 2);
                double midStation = double.NaN, midOffset = double.NaN;
                MainAlignment.StationOffset(midpoint.X, midpoint.Y, ref midStation, ref midOffset);

                Point2d endPoint = new Point2d(arc1.EndPoint.X, arc1.EndPoint.Y);

                Point2d startPoint = new(arc1.StartPoint.X, arc1.StartPoint.Y);

                double sArc = double.NaN, oArc = double.NaN;
                MainAlignment.StationOffset(endPoint.X, endPoint.Y, ref sArc, ref oArc);

                // DiffInArcStation is the station gap from the arc end point to the arc midpoint.
                // Example: a midpoint at station 106.2 and an end at 108.0 give -1.8.
                var DiffInArcStation = midStation - sArc;
                double xMid2 = double.NaN, yMid2 = double.NaN;
                MainAlignment.PointLocation(midStation, 0, ref xMid2, ref yMid2);
                Point3d mid2 = new Point3d(xMid2, yMid2, 0);

                // PLine belongs to the caller; Reset clears its vertices so the same polyline can
                // be refilled on every call.
                PLine.Reset(false, 0);

                PLine.AddVertexAt(0, new Point2d(x1, y1), 0,0,0); //  start point
                double xP11 = double.NaN, yP11 = double.NaN;
                // The taper corner is placed DiffInArcStation from the start, e.g. start 100 and
                // gap -1.8 give station 98.2. Its station is then measured back into
                // tempP11_station, from which all later stations are laid out.
                MainAlignment.PointLocation(StartStation + DiffInArcStation, 0, ref xP11, ref yP11);
                Point3d temp_P11 = new Point3d(xP11, yP11, 0);
                double tempP11_station = double.NaN, tempP11_offset = double.NaN;
                MainAlignment.StationOffset(temp_P11.X, temp_P11.Y, ref tempP11_station, ref tempP11_offset);

                PLine.AddVertexAt(1, new Point2d(temp_P11.X, temp_P11.Y), 0,0,0);

                double x22 = double.NaN;
                double y22 = double.NaN;
                if (side == Side.Right)
                {
                    MainAlignment.PointLocation(tempP11_station + bay.a, bay.t , ref x22, ref y22);
                }
                else
                {
                    MainAlignment.PointLocation(tempP11_station + bay.a, -bay.t, ref x22, ref y22);

                }
                PLine.AddVertexAt(2, new Point2d(x22, y22), 0,0,0);
 
                // The FilletAt flag is inverted between sides, matching the sign flip of the
                // offset.
                if (side == Side.Right)
                {
                    Extension.FilletAt(PLine, 1, bay.R1, true);
                }
                else
                {
                    Extension.FilletAt(PLine, 1, bay.R1, false);
                }

                // Removing vertex 0 drops the start-station vertex, so the outline begins at the
                // next vertex; the displacement at the end brings that new start back onto the
                // start-station point.
                PLine.RemoveVertexAt(0);


                double x3 = double.NaN;
                double y3 = double.NaN;
                if (side == Side.Right)
                {
                    // The bay end lies l further along at the same offset as the taper end.
                    MainAlignment.PointLocation(tempP11_station + bay.a + bay.l, bay.t, ref x3, ref y3);
                }
                else
                {
                    MainAlignment.PointLocation(tempP11_station + bay.a + bay.l, -bay.t, ref x3, ref y3);
                }

                PLine.AddVertexAt(PLine.NumberOfVertices, new Point2d(x3, y3), 0,0,0);


                double x31 = double.NaN;
                double y31 = double.NaN;
                if (side == Side.Right) 
                { 
                    // The exit taper ends back on the alignment, at offset 0 for either side.
                    MainAlignment.PointLocation(tempP11_station + bay.a + bay.l + bay.b, 0, ref x31, ref y31);
                }
                else
                {
                    MainAlignment.PointLocation(tempP11_station + bay.a + bay.l + bay.b, 0, ref x31, ref y31);
                }
                PLine.AddVertexAt(PLine.NumberOfVertices, new Point2d(x31, y31),0,0,0);


                //3rd point second point
                double x4 = double.NaN;
                double y4 = double.NaN;
                if (side == Side.Right)
                {
                    // A 3-unit helper point past the exit gives the last corner a following
                    // segment so the R4 fillet can form; it is removed after filleting.
                    MainAlignment.PointLocation(tempP11_station + bay.a + bay.l + bay.b + 3, 0, ref x4, ref y4);
                }
                else
                {
                    MainAlignment.PointLocation(tempP11_station + bay.a + bay.l + bay.b + 3, 0, ref x4, ref y4);
                }

                PLine.AddVertexAt(PLine.NumberOfVertices, new Point2d(x4, y4),0,0,0);


                // The indices 2, 4 and 6 depend on how many vertices the R1 fillet and the vertex
                // removal left, so changing any earlier step shifts which corner each radius lands
                // on.
                if (side == Side.Right)
                {

                    //Add Fillet at Second Point
                    Extension.FilletAt(PLine, 2, bay.R2, false);
                    //Add Fillet at Third Point
                    Extension.FilletAt(PLine, 4, bay.R3, false);
                    //Add Fillet at 5 Point
                    Extension.FilletAt(PLine, 6, bay.R4, true);
                }
                else
                {
                    //Add Fillet at Second Point
                    Extension.FilletAt(PLine, 2, bay.R2, true);
                    //Add Fillet at Third Point
                    Extension.FilletAt(PLine, 4, bay.R3, true);
                    //Add Fillet at 5 Point
                    Extension.FilletAt(PLine, 6, bay.R4, false);
                }


                // Drops the helper point added 3 units past the exit taper.
                PLine.RemoveVertexAt(PLine.NumberOfVertices - 1);

                // Displacing by the negated vector moves the whole outline so its current start
                // lands exactly on the start-station point stored in end.
                Vector3d vector = end.GetVectorTo(PLine.StartPoint);

                PLine.TransformBy(Matrix3d.Displacement(-vector));



                if (direction == Direction.OppositeDirection)
                {
                    // Reversal comes after all shaping, so the outline's vertex order runs against
                    // the station direction.
                    PLine.ReverseCurve();
                }
            }
            catch (Exception ex)
            {

            }
            if (direction == Direction.OppositeDirection || side == Side.Left)
            {
                bay.ChangeToOppositeDirection();
            }

        }

        /// <summary>
        /// Regenerates the bay at PickedStation and replaces the geometry of the alignment
        /// OldBusBayID with it, all within the caller's transaction ta. The outline becomes a
        /// temporary alignment named from "Dummy". Its lines and arcs are copied as fixed entities
        /// into the cleared old alignment, and entities of other types are not copied.
        /// </summary>
        public void UpdataBusBay(Autodesk.AutoCAD.DatabaseServices.Transaction ta, Autodesk.AutoCAD.DatabaseServices.ObjectId OldBusBayID)
        {
            try
            {
                Polyline polyline1 = new Polyline();
                var cdoc = Autodesk.Civil.ApplicationServices.CivilDocument.GetCivilDocument(Application.DocumentManager.MdiActiveDocument.Database);
                var MainAlignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForRead);
                Alignment oldAlighnment = (Alignment)ta.GetObject(OldBusBayID, OpenMode.ForWrite);
                CreatePolyline(PickedStation, Bay, Side, Direction, polyline1, MainAlignment);
                AddEntity(polyline1, ta);
                // Create takes the polyline by ObjectId, so it runs after AddEntity;
                // EraseExistingEntities = false leaves the polyline to be erased explicitly
                // afterwards.
                var id = Alignment.Create(cdoc, new PolylineOptions() { PlineId = polyline1.ObjectId, EraseExistingEntities = false }, Alignment.GetNextUniqueName("Dummy"),
                    ObjectId.Null, HostApplicationServices.WorkingDatabase.LayerZero, CivilHelper.GetAlignmentStyleId(ta, ""), CivilHelper.GetAlignmentlabelSetId(ta, ""));
                Alignment tempAlighnment = (Alignment)ta.GetObject(id, OpenMode.ForWrite);
                polyline1.Erase();
                // Old entities are cleared only after the temporary alignment exists. If a later
                // step throws, the exception is caught, and whether the partial rebuild persists
                // depends on the caller committing ta.
                oldAlighnment.Entities.Clear();
                foreach (AlignmentEntity obj in tempAlighnment.Entities)
                {
                    if (obj.EntityType == AlignmentEntityType.Line)
                    {
                        AlignmentLine line = (AlignmentLine)obj;
                        // Z is forced to 0 on every copied point.
                        oldAlighnment.Entities.AddFixedLine(new Point3d(line.StartPoint.X, line.StartPoint.Y, 0),
                            new Point3d(line.EndPoint.X, line.EndPoint.Y, 0));
                    }
                    else if (obj.EntityType == AlignmentEntityType.Arc)
                    {
                        AlignmentArc arc = (AlignmentArc)obj;
                        Point3d StartPoint = new Point3d(arc.StartPoint.X, arc.StartPoint.Y, 0);
                        Point3d EndPoint = new Point3d(arc.EndPoint.X, arc.EndPoint.Y, 0);
                        // Each arc keeps the radius and clockwise flag it had in the temporary
                        // alignment.
                        oldAlighnment.Entities.AddFixedCurve(StartPoint, EndPoint, arc.Radius, arc.Clockwise);
                    }
                }
                // The temporary alignment is erased once its geometry has been copied, so it does
                // not persist when ta commits.
                tempAlighnment.Erase();
            }
            catch(Exception ex)
            {

            }
        }


        /// <summary>
        /// Performs the same rebuild as UpdataBusBay, then applies the name, layer and style from
        /// setting to the old alignment.
        /// </summary>
        public void EditBusBay(Autodesk.AutoCAD.DatabaseServices.Transaction ta, Autodesk.AutoCAD.DatabaseServices.ObjectId OldBusBayID, BusBay.Model.Model.Settings setting)
        {
            try
            {
                Polyline polyline1 = new Polyline();
                var cdoc = Autodesk.Civil.ApplicationServices.CivilDocument.GetCivilDocument(Application.DocumentManager.MdiActiveDocument.Database);
                var MainAlignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForRead);
                Alignment oldAlighnment = (Alignment)ta.GetObject(OldBusBayID, OpenMode.ForWrite);
                CreatePolyline(PickedStation, Bay, Side, Direction, polyline1, MainAlignment);
                AddEntity(polyline1, ta);
                var id = Alignment.Create(cdoc, new PolylineOptions() { PlineId = polyline1.ObjectId, EraseExistingEntities = false }, Alignment.GetNextUniqueName("Dummy"),
                    ObjectId.Null, HostApplicationServices.WorkingDatabase.LayerZero, CivilHelper.GetAlignmentStyleId(ta, ""), CivilHelper.GetAlignmentlabelSetId(ta, ""));
                Alignment tempAlighnment = (Alignment)ta.GetObject(id, OpenMode.ForWrite);
                polyline1.Erase();
                oldAlighnment.Entities.Clear();
                foreach (AlignmentEntity obj in tempAlighnment.Entities)
                {
                    if (obj.EntityType == AlignmentEntityType.Line)
                    {
                        AlignmentLine line = (AlignmentLine)obj;
                        oldAlighnment.Entities.AddFixedLine(new Point3d(line.StartPoint.X, line.StartPoint.Y, 0),
                            new Point3d(line.EndPoint.X, line.EndPoint.Y, 0));
                    }
                    else if (obj.EntityType == AlignmentEntityType.Arc)
                    {
                        AlignmentArc arc = (AlignmentArc)obj;
                        Point3d StartPoint = new Point3d(arc.StartPoint.X, arc.StartPoint.Y, 0);
                        Point3d EndPoint = new Point3d(arc.EndPoint.X, arc.EndPoint.Y, 0);
                        oldAlighnment.Entities.AddFixedCurve(StartPoint, EndPoint, arc.Radius, arc.Clockwise);
                    }
                }
                if (oldAlighnment.Name != setting.AlignmentName)
                {
                    // A differing name goes through GetNextUniqueName, so if an alignment with the
                    // requested name already exists, a unique variant is assigned instead.
                    oldAlighnment.Name = Alignment.GetNextUniqueName(setting.AlignmentName);
                }

                if (oldAlighnment.LayerId != (ObjectId)setting.layerID)
                {
                    oldAlighnment.LayerId = setting.layerID;
                }

                if (oldAlighnment.StyleName != setting.AlignmentStyle)
                {
                    oldAlighnment.StyleName = setting.AlignmentStyle;
                }

                tempAlighnment.Erase();
            }
            catch (Exception ex)
            {

            }
        }
    }

        internal class CBusBay
    {
        public CBusBay()
        { }
    }
}
