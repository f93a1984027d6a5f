/*
 * Converts geometry between Civil 3D alignments and OKSTRA records in both directions. For export,
 * GetAlignmentGeometry reads each line, arc and spiral of an alignment into OkstraAlignmentEntity
 * records sorted by station. It uses GetOkstraRichtung to turn drawing angles into bearings and
 * puts the turning direction in the sign of the radius; GetDesignSpeed reads design speeds into a
 * station-to-speed map. For import, AddAlignmentEntities or AddAlignmentEntitiesNew append
 * Achselement records to an alignment opened for write in the caller's transaction, chaining each
 * new entity onto the previous one, and then AddSpiralFirst places spirals that could not be
 * chained. GetPIPoint and GetIntersectionPoint supply the tangent intersection that
 * AddAlignmentEntitiesNew needs for fixed spirals, and failing Civil 3D calls are mostly caught so
 * that the element is skipped rather than the run stopped.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using NLog;
using OKSTRA.Model.Export;
using Oklabi.NET.Wrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace OKSTRA.Model.CivilHelper
{
    public partial class AlignmentHelper
    {
        /// <summary>
        /// Builds the export geometry in two passes, first over the alignment's entities and then
        /// over its sub-entities, appending both into one list. The list is sorted by StartStation
        /// only at the end, so the order of the passes does not decide the output order. Entity or
        /// sub-entity types other than line, arc and spiral are ignored.
        /// </summary>
        private static GeometryInfo GetAlignmentGeometry(Alignment alignment)
        {
            var OkstraEntities = new List<OkstraAlignmentEntity>();
            foreach (AlignmentEntity entity in alignment.Entities)
            {
                if (entity.EntityType == AlignmentEntityType.Line)
                {
                    AlignmentLine line = (AlignmentLine)entity;
                    var newEntity = new OkstraAlignmentEntity
                    {
                        Type = OkstraAlignmentEntityType.Gerade,
                        length = line.Length,
                        StartDirection = GetOkstraRichtung(line.Direction),
                        StartRadius = 0.0,
                        EndRadius = 0.0
                    };
                    newEntity.StartPoint = new(line.StartPoint.X, line.StartPoint.Y, 0.0);
                    newEntity.EndPoint = new(line.EndPoint.X, line.EndPoint.Y, 0.0);

                    // StartStation is read before the record is added; if reading it throws, the
                    // line is left out of the list.
                    try
                    {
                        newEntity.StartStation = line.StartStation;
                        OkstraEntities.Add(newEntity);
                    }
                    catch (Exception) { continue; }
                }
                else if (entity.EntityType == AlignmentEntityType.Arc)
                {
                    AlignmentArc arc = (AlignmentArc)entity;
                    var newEntity = new OkstraAlignmentEntity
                    {
                        Type = OkstraAlignmentEntityType.Kreisbogen,
                        length = arc.Length,
                        StartDirection = GetOkstraRichtung(arc.StartDirection)
                    };
                    // The turning direction is carried in the radius sign: a clockwise arc of
                    // radius 250 gives +250 at both ends, a counter-clockwise one -250. Start and
                    // end radii are equal because a circular arc has a constant radius.
                    newEntity.StartRadius = arc.Clockwise ? arc.Radius : -arc.Radius;
                    newEntity.EndRadius = arc.Clockwise ? arc.Radius : -arc.Radius;

                    newEntity.StartPoint = new(arc.StartPoint.X, arc.StartPoint.Y, 0.0);
                    newEntity.EndPoint = new(arc.EndPoint.X, arc.EndPoint.Y, 0.0);

                    try
                    {
                        newEntity.StartStation = arc.StartStation;
                        OkstraEntities.Add(newEntity);
                    }
                    catch (Exception) { continue; }
                }
                else if (entity.EntityType == AlignmentEntityType.Spiral)
                {
                    AlignmentSpiral spiral = (AlignmentSpiral)entity;
                    var newEntity = new OkstraAlignmentEntity
                    {
                        Type = OkstraAlignmentEntityType.Klothoide,
                        length = spiral.Length,
                        StartDirection = GetOkstraRichtung(spiral.StartDirection),
                        StartPoint = new(spiral.StartPoint.X, spiral.StartPoint.Y, 0.0)
                    };
                    newEntity.EndPoint = new(spiral.EndPoint.X, spiral.EndPoint.Y, 0.0);
                    // A is the clothoid parameter, for which A squared equals the radius times the
                    // length along the spiral.
                    newEntity.Parameter = spiral.A;
                    // A spiral that starts or ends on a straight reports an infinite radius there,
                    // and that end is written as 0. A spiral from a straight into a radius-300 arc
                    // therefore gives radii 0 and 300 before the sign is applied.
                    double startRadius = 0.0;
                    if (!double.IsInfinity(spiral.RadiusIn))
                    {
                        startRadius = spiral.RadiusIn;
                    }

                    double endRadius = 0.0;
                    if (!double.IsInfinity(spiral.RadiusOut))
                    {
                        endRadius = spiral.RadiusOut;
                    }
                    // For a spiral that does not turn clockwise both radii are negated, matching
                    // the arc convention; a straight end stays 0. If reading Direction throws, the
                    // radii stay unsigned.
                    try
                    {
                        if (!spiral.Direction.Equals(SpiralDirectionType.ClockWise))
                        {
                            startRadius = -startRadius;
                            endRadius = -endRadius;
                        }
                    }
                    catch
                    { 
                    }

                    newEntity.StartRadius = startRadius;
                    newEntity.EndRadius = endRadius;

                    // Only spirals whose StartStation can be read are added; if reading it throws,
                    // this spiral is left out.
                    try
                    {
                        newEntity.StartStation = spiral.StartStation;
                        OkstraEntities.Add(newEntity);
                    }
                    catch (Exception) {
                    
                    }

                }
            }

            // Sub-entities go through the same conversion as the entities above. A failure while
            // enumerating them ends this pass but keeps every record already collected.
            try
            {
            foreach (AlignmentSubEntity subEntity in alignment.GetSubEntities())
            {
                if (subEntity.SubEntityType == AlignmentSubEntityType.Line)
                {
                    AlignmentSubEntityLine line = (AlignmentSubEntityLine)subEntity;
                    var newEntity = new OkstraAlignmentEntity
                    {
                        Type = OkstraAlignmentEntityType.Gerade,
                        length = line.Length,
                        StartDirection = GetOkstraRichtung(line.Direction),
                        StartRadius = 0.0,
                        EndRadius = 0.0
                    };
                    newEntity.StartPoint = new(line.StartPoint.X, line.StartPoint.Y, 0.0);
                    newEntity.EndPoint = new(line.EndPoint.X, line.EndPoint.Y, 0.0);
                    

                    try
                    {
                        newEntity.StartStation = line.StartStation;
                        OkstraEntities.Add(newEntity);
                    }
                    catch (Exception) { continue; }
                }
                else if (subEntity.SubEntityType == AlignmentSubEntityType.Arc)
                {
                    AlignmentSubEntityArc arc = (AlignmentSubEntityArc)subEntity;
                    var newEntity = new OkstraAlignmentEntity
                    {
                        Type = OkstraAlignmentEntityType.Kreisbogen,
                        length = arc.Length,
                        StartDirection = GetOkstraRichtung(arc.StartDirection)
                    };
                    newEntity.StartRadius = arc.Clockwise ? arc.Radius : -arc.Radius;
                    newEntity.EndRadius = arc.Clockwise ? arc.Radius : -arc.Radius;

                    newEntity.StartPoint = new(arc.StartPoint.X, arc.StartPoint.Y, 0.0);
                    newEntity.EndPoint = new(arc.EndPoint.X, arc.EndPoint.Y, 0.0);

                    try
                    {
                        newEntity.StartStation = arc.StartStation;
                        OkstraEntities.Add(newEntity);
                    }
                    catch (Exception) { continue; }
                }
                else if (subEntity.SubEntityType == AlignmentSubEntityType.Spiral)
                {
                    AlignmentSubEntitySpiral spiral = (AlignmentSubEntitySpiral)subEntity;
                    var newEntity = new OkstraAlignmentEntity
                    {
                        Type = OkstraAlignmentEntityType.Klothoide,
                        length = spiral.Length,
                        StartDirection = GetOkstraRichtung(spiral.StartDirection),
                        StartPoint = new(spiral.StartPoint.X, spiral.StartPoint.Y, 0.0)
                    };
                    newEntity.EndPoint = new(spiral.EndPoint.X, spiral.EndPoint.Y, 0.0);
                    newEntity.Parameter = spiral.A;
                    double startRadius = 0.0;
                    if (!double.IsInfinity(spiral.RadiusIn))
                    {
                        startRadius = spiral.RadiusIn;
                    }

                    double endRadius = 0.0;
                    if (!double.IsInfinity(spiral.RadiusOut))
                    {
                        endRadius = spiral.RadiusOut;
                    }
                    try
                    {
                        if (!spiral.Direction.Equals(SpiralDirectionType.ClockWise))
                        {
                            startRadius = -startRadius;
                            endRadius = -endRadius;
                        }
                    }
                    catch
                    { 
                    }

                    newEntity.StartRadius = startRadius;
                    newEntity.EndRadius = endRadius;

                    try
                    {
                        newEntity.StartStation = spiral.StartStation;
                        OkstraEntities.Add(newEntity);
                    }
                    catch (Exception) 
                    { 
                    
                    }
                }
            }
                
            }
            catch (Exception)
            {
              
            }


            // Sorting by StartStation puts the records from both passes into station order;
            // OrderBy is stable, so records with equal stations keep their insertion order.
            var newgeom = new GeometryInfo
            {
                AlignmentEntities = OkstraEntities.OrderBy(s => s.StartStation).ToList()
            };
            return newgeom;
        }

        /// <summary>
        /// Converts an angle measured counter-clockwise from +X, in radians, into a bearing
        /// measured clockwise from +Y, and back again. Because pi/2 - (pi/2 - a) = a, the same
        /// function serves both directions, which AddAlignmentEntitiesNew relies on. Example: 0
        /// gives pi/2, and pi gives -pi/2, wrapped to 3pi/2.
        /// </summary>
        public static double GetOkstraRichtung(double radians)
        {
            double OkstraRichtung = (Math.PI / 2.0) - radians;
            // Only one wrap of 2pi is applied, so the result lands in [0, 2pi) only for inputs
            // greater than -7pi/2 and at most 5pi/2.
            if (OkstraRichtung >= 2 * Math.PI)
            {
                OkstraRichtung -= 2 * Math.PI;
            }
            else if (OkstraRichtung < 0.0)
            {
                OkstraRichtung += 2 * Math.PI;
            }

            return OkstraRichtung;
        }

        /// <summary>
        /// Maps each design-speed station to its speed value.
        /// </summary>
        public static Dictionary<double, double> GetDesignSpeed(Alignment alignment)
        {
            var keyValuePairs = new Dictionary<double, double>();
            foreach (DesignSpeed item in alignment.DesignSpeeds)
            {
                // Dictionary.Add throws ArgumentException when two design speeds share a station,
                // and nothing here catches it.
                keyValuePairs.Add(item.Station, item.Value);
            }
            return keyValuePairs;
        }

        /// <summary>
        /// Writes the stations and speeds of an OKSTRA speed band onto the alignment.
        /// </summary>
        public static void AddDesignSpeed(Transaction ta, ObjectId AlignmentID, Geschwindigkeitsband? geschwindigkeitsband)
        {
            // A null band returns before the alignment is opened for write, so the alignment is
            // left untouched.
            if (geschwindigkeitsband == null)
                return;
            var alignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);
            foreach (V_Koor item in geschwindigkeitsband.hat_V_Koor)
            {
                // Each entry is added on its own, so a rejected station is skipped while the
                // remaining entries are still written.
                try
                {
                    alignment.DesignSpeeds.Add(item.Station, item.Geschwindigkeit);
                }
                catch (Exception)
                {

                }
            }
        }

        // Alignmentart
        //1	Mittellinienachse
        //2	Leiterachse
        //3	Achse des Kabeltragwerks
        //8	Achsparallele
        //11	Randachse - links
        //12	Randachse - rechts
        //7	Kanalachse
        //10	Randachse - Leiter
        //14	Lichtraumbegrenzung
        //15	Oberkante Bauwerk
        //4	Achse Maståndsleiste
        //5	Fluchtweg
        //6	Kabelverlegung
        //9	Lasereinrichtung
        //13	Gleisachse

        public static AlignmentTypeGerman GetC3DAlignmentType(string OkstraKey)
        {
            // Collapses the OKSTRA alignment-type keys into Civil 3D type categories, several keys
            // sharing one; for example 11, 12 and 7 all give Randachsen. Any key not listed, null
            // included, falls to Mittellinienachsen.
            switch (OkstraKey)
            {
                case "1":
                    return AlignmentTypeGerman.Mittellinienachsen;
                case "2":
                    return AlignmentTypeGerman.Mittellinienachsen;
                case "3":
                    return AlignmentTypeGerman.Mittellinienachsen;
                case "8":
                    return AlignmentTypeGerman.Achsparallelen;
                case "11":
                case "12":
                    return AlignmentTypeGerman.Randachsen;
                case "10":
                case "14":
                case "15":
                case "4":
                case "5":
                case "6":
                case "9":
                    return AlignmentTypeGerman.VerschiedeneAchsen;
                case "13":
                    return AlignmentTypeGerman.Gleisachsen;
                case "7":
                    return AlignmentTypeGerman.Randachsen;
                default:
                    return AlignmentTypeGerman.Mittellinienachsen;
            }
        }

        /// <summary>
        /// Rebuilds alignment geometry from OKSTRA elements, taking the enumeration order of the
        /// HashSet as the order along the alignment. Each new entity is attached to
        /// lastAddedEntity, so when an add fails and lastAddedEntity is unchanged, the next element
        /// attaches to the one before. Elementtyp values other than 1, 2 and 12 are ignored.
        /// </summary>
        public static void AddAlignmentEntities(Transaction ta, ObjectId AlignmentID, HashSet<Achselement> OkstraEntites)
        {
            Alignment alignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);
            // EntityHelper pairs each element with an IsAdded flag; AddSpiralFirst later looks for
            // the spirals still unflagged.
            var entityHelpers = OkstraEntites.Select(c => new EntityHelper(c)).ToList();
           
            // Holds the tail of the chain that each new entity is attached to; only successful
            // adds change it.
            AlignmentEntity? lastAddedEntity = null;
            foreach (var entityHlp in entityHelpers)
            {
                try
                {
                    // If reading or converting a main point throws, the outer catch skips the
                    // element and its IsAdded stays false.
                    Point3d startPoint = GeometryConverter.ConvertPoint(entityHlp.OkEntity.beginnt_bei_Achshauptpunkt.Punktgeometrie);
                    Point3d endPoint = GeometryConverter.ConvertPoint(entityHlp.OkEntity.endet_bei_Achshauptpunkt.Punktgeometrie);
                    if (entityHlp.OkEntity.Elementtyp == "1") //Gerade
                    {
                        try
                        {
                            // The first entity of an empty alignment is placed by its two points
                            // alone; every later line is attached after the previous entity.
                            if (alignment.Entities.Count == 0)
                            {
                                lastAddedEntity = alignment.Entities.AddFixedLine(startPoint, endPoint);
                            }
                            else
                            {
                                lastAddedEntity = alignment.Entities.AddFixedLine(lastAddedEntity.EntityId, startPoint, endPoint);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // The line is flagged even when AddFixedLine threw, so a failed line does
                        // not by itself stop AddSpiralFirst from returning early.
                        entityHlp.IsAdded = true;
                    }
                    else if (entityHlp.OkEntity.Elementtyp == "2") //Kreisbogen
                    {
                        // A negative start radius means counter-clockwise, matching the export
                        // convention, and only the magnitude is passed on, so -400 becomes a
                        // counter-clockwise curve of radius 400. A throwing AddFixedCurve reaches
                        // the outer catch and leaves IsAdded false.
                        bool clockwise = !(entityHlp.OkEntity.Radius_zu_Beginn < 0.0);

                        if (alignment.Entities.Count == 0)
                        {
                            lastAddedEntity = alignment.Entities.AddFixedCurve(startPoint, endPoint, Math.Abs(entityHlp.OkEntity.Radius_zu_Beginn), clockwise);
                        }
                        else
                        {
                            lastAddedEntity = alignment.Entities.AddFixedCurve(lastAddedEntity.EntityId, startPoint, endPoint, Math.Abs(entityHlp.OkEntity.Radius_zu_Beginn), clockwise, flipReferenceTangent: false);
                        }

                        entityHlp.IsAdded = true;

                    }
                    else if (entityHlp.OkEntity.Elementtyp == "12") //Klothoide
                    {
                        // The spiral counts as counter-clockwise if either radius is negative.
                        // Radii within 0.01 of zero mark a straight end and become positive
                        // infinity, reversing the export step; radii 0 and -300 give start
                        // infinity, end 300, counter-clockwise.
                        bool clockwise = !(entityHlp.OkEntity.Radius_zu_Beginn < 0.0 || entityHlp.OkEntity.Radius_am_Ende < 0.0);
                        double startRadius = Math.Abs(entityHlp.OkEntity.Radius_zu_Beginn) <= 0.01 ? Double.PositiveInfinity : Math.Abs(entityHlp.OkEntity.Radius_zu_Beginn);
                        double endRadius = Math.Abs(entityHlp.OkEntity.Radius_am_Ende) <= 0.01 ? Double.PositiveInfinity : Math.Abs(entityHlp.OkEntity.Radius_am_Ende);
                        // A spiral reached while the alignment is still empty is not added here;
                        // it stays unflagged for AddSpiralFirst. Otherwise a floating spiral after
                        // the previous entity is tried first, and if that throws, a fixed spiral
                        // with both radii.
                        if (alignment.Entities.Count != 0)
                        {
                            try
                            {
                                lastAddedEntity = alignment.Entities.AddFloatSpiral(
                                        lastAddedEntity.EntityId,
                                        endRadius,
                                        entityHlp.OkEntity.Laenge,
                                        clockwise,
                                        SpiralType.Clothoid);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    lastAddedEntity = alignment.Entities.AddFixedSpiral(lastAddedEntity.EntityId, startRadius, endRadius, entityHlp.OkEntity.Laenge, SpiralType.Clothoid);
                                }
                                catch (Exception)
                                {
                                }
                                
                            }

                            // Set even when both attempts failed.
                            entityHlp.IsAdded = true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // Runs after every element has been tried, so it sees all spirals that were left
            // unflagged.
            AddSpiralFirst(entityHelpers, alignment);
        }

        /// <summary>
        /// Handles elements like AddAlignmentEntities, except for a spiral that has a following
        /// element: that spiral is added as a fixed spiral through its start point and the
        /// intersection of its tangent with the next element's start direction.
        /// </summary>
        public static void AddAlignmentEntitiesNew(Transaction ta, ObjectId AlignmentID, HashSet<Achselement> OkstraEntites)
        {
            Alignment alignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);
            var entityHelpers = OkstraEntites.Select(c => new EntityHelper(c)).ToList();

            AlignmentEntity? lastAddedEntity = null;
            for (int i = 0; i <= entityHelpers.Count - 1; i++)
            {
                // nextEntityHlp stays null only for the last element, which then takes the
                // floating-spiral path below.
                EntityHelper nextEntityHlp = null;
                if (i != entityHelpers.Count - 1)
                {
                    nextEntityHlp = entityHelpers[i + 1];
                }

                EntityHelper entityHlp = entityHelpers[i];
                try
                {
                    Point3d startPoint = GeometryConverter.ConvertPoint(entityHlp.OkEntity.beginnt_bei_Achshauptpunkt.Punktgeometrie);
                    Point3d endPoint = GeometryConverter.ConvertPoint(entityHlp.OkEntity.endet_bei_Achshauptpunkt.Punktgeometrie);
                    if (entityHlp.OkEntity.Elementtyp == "1") //Gerade
                    {
                        try
                        {
                            if (alignment.Entities.Count == 0)
                            {
                                lastAddedEntity = alignment.Entities.AddFixedLine(startPoint, endPoint);
                            }
                            else
                            {
                                lastAddedEntity = alignment.Entities.AddFixedLine(lastAddedEntity.EntityId, startPoint, endPoint);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        entityHlp.IsAdded = true;
                    }
                    else if (entityHlp.OkEntity.Elementtyp == "2") //Kreisbogen
                    {
                        bool clockwise = !(entityHlp.OkEntity.Radius_zu_Beginn < 0.0);

                        if (alignment.Entities.Count == 0)
                        {
                            lastAddedEntity = alignment.Entities.AddFixedCurve(startPoint, endPoint, Math.Abs(entityHlp.OkEntity.Radius_zu_Beginn), clockwise);
                        }
                        else
                        {
                            lastAddedEntity = alignment.Entities.AddFixedCurve(lastAddedEntity.EntityId, startPoint, endPoint, Math.Abs(entityHlp.OkEntity.Radius_zu_Beginn), clockwise, flipReferenceTangent: false);
                        }

                        entityHlp.IsAdded = true;

                    }
                    else if (entityHlp.OkEntity.Elementtyp == "12") //Klothoide
                    {
                        bool clockwise = !(entityHlp.OkEntity.Radius_zu_Beginn < 0.0 || entityHlp.OkEntity.Radius_am_Ende < 0.0);
                        double startRadius = Math.Abs(entityHlp.OkEntity.Radius_zu_Beginn) <= 0.01 ? Double.PositiveInfinity : Math.Abs(entityHlp.OkEntity.Radius_zu_Beginn);
                        double endRadius = Math.Abs(entityHlp.OkEntity.Radius_am_Ende) <= 0.01 ? Double.PositiveInfinity : Math.Abs(entityHlp.OkEntity.Radius_am_Ende);
                        if (nextEntityHlp != null)
                        {
                            // Richtung values are bearings; passing them through GetOkstraRichtung
                            // again turns them back into drawing angles from +X, which GetPIPoint
                            // expects. The end tangent comes from the next element's start
                            // direction, since that element begins where this spiral ends.
                            var StartAngle = GetOkstraRichtung(entityHlp.OkEntity.Richtung);
                            var EndAngle = GetOkstraRichtung(nextEntityHlp.OkEntity.Richtung);
                            // Here the radii, with infinity for a straight end, only size the
                            // construction lines inside GetPIPoint.
                            var spiralPI = GetPIPoint(startPoint, StartAngle, startRadius, endPoint, EndAngle, endRadius);
                            // IsAdded is preset to whether the alignment already has entities. If
                            // AddFixedSpiral then throws, the outer catch leaves a spiral on an
                            // empty alignment unflagged for AddSpiralFirst, while one on a
                            // non-empty alignment counts as handled.
                            entityHlp.IsAdded = alignment.Entities.Count != 0;
                            lastAddedEntity = alignment.Entities.AddFixedSpiral(lastAddedEntity.EntityId, startPoint, spiralPI, startRadius, endRadius, entityHlp.OkEntity.Laenge, clockwise, SpiralType.Clothoid);
                            entityHlp.IsAdded = true;
                        }
                        else
                        {
                            // The last element uses the same floating-then-fixed attempts as
                            // AddAlignmentEntities, and is left unflagged when the alignment is
                            // still empty.
                            if (alignment.Entities.Count != 0)
                            {
                                try
                                {
                                    lastAddedEntity = alignment.Entities.AddFloatSpiral(
                                        lastAddedEntity.EntityId,
                                        endRadius,
                                        entityHlp.OkEntity.Laenge,
                                        clockwise,
                                        SpiralType.Clothoid);
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        lastAddedEntity = alignment.Entities.AddFixedSpiral(lastAddedEntity.EntityId, startRadius, endRadius, entityHlp.OkEntity.Laenge, SpiralType.Clothoid);
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }

                                entityHlp.IsAdded = true;
                            }
                        }
                        
                    }
                }
                catch (Exception)
                {
                }

            }

            AddSpiralFirst(entityHelpers, alignment);
        }

        /// <summary>
        /// Places spirals that stayed unflagged because the alignment was empty when they were
        /// reached. Unflagged lines and arcs are ignored. This method catches nothing, so a
        /// throwing AddFloatSpiral propagates to whoever called AddAlignmentEntities or
        /// AddAlignmentEntitiesNew.
        /// </summary>
        private static void AddSpiralFirst(IEnumerable<EntityHelper> entityHelpers, Alignment alignment)
        {
            // Returns at once when every element is flagged as added.
            if (!entityHelpers.Any(e => e.IsAdded == false))
                return;
            int lastAddedEntity = 0;
            bool IsFirst = true;
            // Walks the elements from last to first, so spirals are handled in reverse list order.
            foreach (var entityHlp in entityHelpers.Reverse())
            {
                if (entityHlp.IsAdded == false && entityHlp.OkEntity.Elementtyp == "12")
                {
                    bool clockwise = !(entityHlp.OkEntity.Radius_zu_Beginn < 0.0 || entityHlp.OkEntity.Radius_am_Ende < 0.0);
                    double startRadius = Math.Abs(entityHlp.OkEntity.Radius_zu_Beginn) <= 0.01 ? Double.PositiveInfinity : Math.Abs(entityHlp.OkEntity.Radius_zu_Beginn);
                    double endRadius = Math.Abs(entityHlp.OkEntity.Radius_am_Ende) <= 0.01 ? Double.PositiveInfinity : Math.Abs(entityHlp.OkEntity.Radius_am_Ende);
                    AlignmentSpiral lastEntity;
                    // The first spiral handled passes the literal entity id 1; each later one
                    // passes the id of the spiral created in the previous iteration.
                    if (IsFirst)
                    {
                        lastEntity = alignment.Entities.AddFloatSpiral(
                        startRadius,
                        entityHlp.OkEntity.Laenge,
                        1,
                        clockwise,
                        SpiralType.Clothoid);
                    }
                    else
                    {
                        lastEntity = alignment.Entities.AddFloatSpiral(
                        startRadius,
                        entityHlp.OkEntity.Laenge,
                        lastAddedEntity,
                        clockwise,
                        SpiralType.Clothoid);
                        
                    }

                    lastAddedEntity = lastEntity.EntityId;

                    // The reference point moves to each new spiral's start, so after the loop it
                    // sits at the start of the spiral that comes first in list order.
                    alignment.ReferencePoint = new Point2d(
                            lastEntity.StartPoint.X,
                            lastEntity.StartPoint.Y);
                    IsFirst = false;
                }
            }
        }

        /// <summary>
        /// Finds the intersection of the start tangent and the end tangent, the PI of a spiral.
        /// Each tangent is a temporary Line through its point, reaching the radius out on both
        /// sides, or 100 units for an infinite radius; since the intersection extends both lines,
        /// this length only sizes the segments. Example: start (0,0) at angle 0 and end (10,10) at
        /// pi/2 give the x-axis and the line x = 10, so the PI is (10,0).
        /// </summary>
        public static Point3d GetPIPoint(Point3d StartPoint, double StartAngle, double StartRadius, Point3d EndPoint, double EndAngle, double EndRadius)
        {
            double line1Radius = double.IsInfinity(StartRadius) ? 100 : StartRadius;
            double line2Radius = double.IsInfinity(EndRadius) ? 100 : EndRadius;

            // The angles are expected as drawing angles and are rotated directly from +X,
            // counter-clockwise.
            Vector3d searchVector = Vector3d.XAxis;
            Vector3d vector = searchVector.RotateBy(StartAngle, Vector3d.ZAxis);

            // Resize the vector to fit the length of the line
            vector = vector.MultiplyBy(line1Radius);

            searchVector = Vector3d.XAxis;
            // The same direction scaled by the negative length, so the segment runs both ways from
            // StartPoint.
            Vector3d vector2 = searchVector.RotateBy(StartAngle, Vector3d.ZAxis);

            // Resize the vector to fit the length of the line
            vector2 = vector2.MultiplyBy(-line1Radius);

            Point3d line1p1 = StartPoint.Add(vector);
            Point3d line1p2 = StartPoint.Add(vector2);
            Line line1 = new(line1p1, line1p2);

            searchVector = Vector3d.XAxis;
            Vector3d vector3 = searchVector.RotateBy(EndAngle, Vector3d.ZAxis);

            // Resize the vector to fit the length of the line
            vector3 = vector3.MultiplyBy(line2Radius);

            searchVector = Vector3d.XAxis;
            Vector3d vector4 = searchVector.RotateBy(EndAngle, Vector3d.ZAxis);

            // Resize the vector to fit the length of the line
            vector4 = vector4.MultiplyBy(-line2Radius);

            Point3d line2p1 = EndPoint.Add(vector3);
            Point3d line2p2 = EndPoint.Add(vector4);
            Line line2 = new(line2p1, line2p2);

            // The intersection nearest StartPoint is taken. Parallel tangents give no
            // intersection, and the origin comes back instead.
            return GetIntersectionPoint(line2, line1, StartPoint, true);
        }

        /// <summary>
        /// Intersects two entities as if both were extended without limit and returns the
        /// intersection nearest PointToCompare, or the farthest one when IsCloseTo is false.
        /// </summary>
        public static Point3d GetIntersectionPoint(Entity E1, Entity E2, Point3d PointToCompare, bool IsCloseTo = true)
        {
            try
            {
                double Distance = 0;
                Point3dCollection point3DCollection = new();

                E1.IntersectWith(E2, Intersect.ExtendBoth, point3DCollection, IntPtr.Zero, IntPtr.Zero);
                List<Point3d> doubles = new();
                foreach (Point3d point in point3DCollection)
                {
                    doubles.Add(point);
                }
                if (IsCloseTo)
                {
                    // With no intersections Min throws InvalidOperationException, and the catch
                    // turns that into the origin; a caller cannot tell this from a real
                    // intersection at the origin.
                    Distance = doubles.Select(i => i.DistanceTo(new(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Min();
                }
                else if (!IsCloseTo)
                {
                    Distance = doubles.Select(i => i.DistanceTo(new(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Max();
                }

                // The chosen point is found again by exact distance equality, which matches
                // because Distance came from the same computation.
                return doubles.Where(i => i.DistanceTo(new(PointToCompare.X, PointToCompare.Y, PointToCompare.Z)) == Distance).FirstOrDefault();
            }
            catch (Exception)
            {
                return Autodesk.AutoCAD.Geometry.Point3d.Origin;
            }
        }
        
    }
}
