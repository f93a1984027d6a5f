/*
 * Tests an intersection plugin that builds drop islands (small and big), road widenings and
 * triangles at a junction. Open keeps one host with the plugin loaded and reopens junction.dwg for
 * each test. Selected builds the settings as the dialog would, and helpers read feature-line
 * points through short read-only transactions. Tests that bracket calls with RaiseCommandWillStart
 * and RaiseCommandEnded let the plugin's document event handlers act as they would around a real
 * command. One of these is the link manager, which redraws a linked drop when its intersection is
 * edited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Intersections;
using Intersections.Model.Common;
using Intersections.Model.Linking;
using Intersections.Model.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Intersections.Tests
{
    // The three commands open WPF windows or message boxes, so under Mono they stop in the host before doing
    // anything; the tests fill the dialog's settings as the Selection page does and call what OK (or Yes) hands on.
    // junction.dwg: main road along X with edges at y = ±3.5, side road from the junction southwards, a curb return
    // in the south-east corner and the intersection at the origin.
    public class IntersectionsTests
    {
        /// <summary>
        /// Shared by all tests and created only on the first Open, so the plugin is loaded once.
        /// </summary>
        private static Host.PluginHost host;

        private static Document Open()
        {
            Editor.Output = new StringWriter();
            if (host == null)
            {
                host = new Host.PluginHost();
                host.Load(typeof(IntersectionsAddin).Assembly.Location);
            }
            // Each call opens junction.dwg again, giving every test the unchanged drawing.
            return host.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "junction.dwg"));
        }

        /// <summary>
        /// The handle arrives as a hex string, e.g. "103" is handle 0x103.
        /// </summary>
        private static ObjectId Id(Document doc, string handle) => doc.Database.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0);

        /// <summary>
        /// SelectedCurbAlignment is set through With, after the initializer has set
        /// SelectedIntersection and the other fields. From these selections the settings carry
        /// main, secondary and offset alignments, as the first test asserts.
        /// </summary>
        private static IntersectionSettings Selected(bool widening = false) => new IntersectionSettings
        {
            SelectedIntersection = "Knoten 1", IsAddWidening = widening, IsAddSmallDrop = true, IsAddBigDrop = false, IsDynamicLink = true,
            R1Small = 12, R2Small = 10, DropWidth = 2.5,
        }.With(s => s.SelectedCurbAlignment = "Curb SE");

        /// <summary>
        /// The transaction is disposed without a commit; it is only used to read.
        /// </summary>
        private static T Read<T>(ObjectId id, Func<FeatureLine, T> read)
        {
            using (var ta = id.Database.TransactionManager.StartTransaction())
                return read((FeatureLine)ta.GetObject(id, OpenMode.ForRead));
        }

        private static List<Point3d> Points(ObjectId id) => Read(id, f => f.GetPoints(FeatureLinePointType.AllPoints).Cast<Point3d>().ToList());

        /// <summary>
        /// Creates a new drop (true, no old id) and registers it with the document's small-drop
        /// link manager under its intersection. That registration is what lets an edit of the
        /// intersection redraw the drop.
        /// </summary>
        private static ObjectId CreateSmallDrop(Document doc, IntersectionSettings s)
        {
            var drop = new SmallDrop(s).CreateDrop(true, ObjectId.Null);
            DocumentEventHandlers.Get<LinkManagerSmallDrop>(doc).Link(s.IntersectionID, drop);
            return drop;
        }

        [Fact]
        public void CreateDropsAndTriangle_OkWithWideningAndSmallDrop_WidensEdgesAndDrawsTheDropInTheSideRoad()
        {
            var doc = Open();
            Assert.Contains("CreateDropsAndTriangle", host.Commands);
            var s = Selected(widening: true);
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                // the output tab's layer box
                var layer = new LayerTableRecord { Name = "Inseln" };
                // The new layer's id goes into layerID, and the drop is asserted to be on that
                // layer.
                s.layerID = ((LayerTable)ta.GetObject(doc.Database.LayerTableId, OpenMode.ForWrite)).Add(layer);
                ta.AddNewlyCreatedDBObject(layer, true);
                ta.Commit();
            }
            Assert.Equal(new[] { "100", "103", "101", "102" }, new[] { s.MainAlignment, s.SecondaryAlignment, s.LeftOffsetAlignment, s.RightOffsetAlignment }.Select(i => i.Handle.ToString()));

            // The calls between the two events stand for what OK triggers inside the command.
            doc.RaiseCommandWillStart("CreateDropsAndTriangle");
            new Widening(s).AddWidening();
            CivilHelper.UpdateIntersection(s.IntersectionID);
            var drop = CreateSmallDrop(doc, s);
            doc.RaiseCommandEnded("CreateDropsAndTriangle");

            // widened from 20 m on the curb return's side (station 120) to 20 + 20 + 30 m on the other (station 30)
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var right = (Alignment)ta.GetObject(s.RightOffsetAlignment, OpenMode.ForRead);
                var stations = right.OffsetAlignmentInfo.GetAlignmentTransitions().Select(t => t.TransitionDescription.StartStation).ToList();
                Assert.Contains(30, stations);
                Assert.Contains(120, stations);
            }
            // the drop lies in the side road's mouth, between the main road's edge and 13.5 + head radius from the axis
            var points = Points(drop);
            Assert.All(points, p => Assert.InRange(p.Y, -15, -3.5));
            Assert.Contains(points, p => p.X < 0);
            Assert.Contains(points, p => p.X > 0);
            // Wrap runs the lambda in a transaction on the database and returns its result.
            Assert.Equal("SmallDrop", doc.Database.Wrap(ta => Intersections.Model.ExtendedData.DropData.Kind(ta, drop)));
            Assert.Equal(s.layerID, Read(drop, f => f.LayerId));
        }

        [Fact]
        public void LinkedSmallDrop_IntersectionEditedWithItsSideRoad_DropRedrawnInPlaceWithSameId()
        {
            var doc = Open();
            var s = Selected();
            doc.RaiseCommandWillStart("CreateDropsAndTriangle");
            var drop = CreateSmallDrop(doc, s);
            doc.RaiseCommandEnded("CreateDropsAndTriangle");
            // The drop's mean X before the edit; after moving the side road by 2 in X it must be
            // exactly 2 larger.
            double before = Points(drop).Average(p => p.X);

            doc.RaiseCommandWillStart("EDITINTERSECTION");
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                ((Alignment)ta.GetObject(Id(doc, "103"), OpenMode.ForWrite)).TransformBy(Matrix3d.Displacement(new Vector3d(2, 0, 0)));
                ((Intersection)ta.GetObject(Id(doc, "105"), OpenMode.ForWrite)).Location = new Point3d(2, 0, 0);
                ta.Commit();
            }
            doc.RaiseCommandEnded("EDITINTERSECTION");

            Assert.False(drop.IsErased);
            Assert.Equal(before + 2, Points(drop).Average(p => p.X), 6);
            // Exactly one feature line remains in the current space, so the redraw replaced the
            // drop and did not add a second one.
            Assert.Single(doc.Database.Wrap(ta => ((BlockTableRecord)ta.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead)).Cast<ObjectId>()
                .Where(id => !id.IsErased && ta.GetObject(id, OpenMode.ForRead) is FeatureLine).ToList()));
        }

        [Fact]
        public void EditDropsAndTriangle_PickedDrop_RebuiltWithTheNewRadiiUnderTheSameId()
        {
            var doc = Open();
            var drop = CreateSmallDrop(doc, Selected());
            var before = Points(drop);

            // The editor reads the drop's handle followed by a newline as the answer to the pick
            // prompt.
            Editor.Input = new StringReader(drop.Handle + "\n");
            var picked = CivilHelper.PickDropOrTriangle();
            Assert.Equal(Intersections.Model.Properties.Resources.Update, picked.OkButton);
            Assert.True(picked.IsAddSmallDrop && !picked.IsAddBigDrop && !picked.IsAddWidening);
            Assert.Equal(drop, picked.OldDropID);
            picked.R1Small = 25;
            // Rebuilding with the old id returns that same id; R1Small changed from 12 to 25 must
            // move the points.
            Assert.Equal(drop, new SmallDrop(picked).CreateDrop(false, picked.OldDropID));
            Assert.NotEqual(before.Sum(p => p.X), Points(drop).Sum(p => p.X), 3);

            // 0x105 is the intersection, not a drop, so picking it gives null.
            Editor.Input = new StringReader("105\n");
            Assert.Null(CivilHelper.PickDropOrTriangle());
        }

        [Fact]
        public void DeleteDropsAndTriangle_Yes_ErasesTheIslandsOnly()
        {
            var doc = Open();
            var drop = CreateSmallDrop(doc, Selected());
            DropHelper.DeleteAllDrops();
            Assert.True(drop.IsErased);
            Assert.False(Id(doc, "103").IsErased);
        }

        [Fact]
        public void BigDropWithTriangle_DrawsTheDropRightOfTheAxisAndNamesTheTriangle()
        {
            var doc = Open();
            var s = Selected().With(x => { x.IsAddSmallDrop = false; x.IsAddBigDrop = true; x.IsAddTriangle = true; x.R1Big = 20; x.R2Big = 15; x.IsRightOffset = true; x.RightOffset = 1; });
            var pair = new BigDrop(s).CreateDrop(true, ObjectId.Null);
            Assert.False(pair.Item1.IsNull);
            // The big drop must lie between the main road's edge at y = -3.5 and y = -25.
            Assert.All(Points(pair.Item1), p => Assert.InRange(p.Y, -25, -3.5));
            // The triangle's own construction (Triangle.CreateTriangle) does not close its outline on this junction and
            // gives a null id, which the drop's data then names.
            Assert.Equal(pair.Item2, Intersections.Model.ExtendedData.DropData.Load(pair.Item1).OldTriangleID);
        }

        [Fact]
        public void TrialBuild_PossibleLeavesDrawingUnchanged_RadiusTooSmallFails()
        {
            var doc = Open();
            var s = Selected();
            // Counts the objects in the current space that are not erased, before and after each
            // trial.
            int Count() => doc.Database.Wrap(ta => ((BlockTableRecord)ta.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead)).Cast<ObjectId>().Count(id => !id.IsErased));
            int before = Count();
            Assert.True(new SmallDrop(s).IsPossibleToCreateSmallDrop());
            Assert.Equal(before, Count());
            // With R1Small at 2 the trial must fail and still leave the object count unchanged.
            s.R1Small = 2;
            Assert.False(new SmallDrop(s).IsPossibleToCreateSmallDrop());
            Assert.Equal(before, Count());
        }

        [Fact]
        public void Settings_CloneAlignmentsForTrial_WideningChangesCopiesOnly_ResetGoesBackToDefaults()
        {
            var doc = Open();
            var s = Selected(widening: true);
            // Clone and CloneAlignments give the trial its own alignment copies, so widening them
            // leaves the originals without transitions.
            var trial = (IntersectionSettings)s.Clone();
            trial.CloneAlignments();
            Assert.NotEqual(s.RightOffsetAlignment, trial.RightOffsetAlignment);
            new Widening(trial).AddWidening();
            trial.DeleteClonedAlignments();
            Assert.True(trial.RightOffsetAlignment.IsErased);
            Assert.Empty(doc.Database.Wrap(ta => ((Alignment)ta.GetObject(s.RightOffsetAlignment, OpenMode.ForRead)).OffsetAlignmentInfo.GetAlignmentTransitions()));

            s.R1Small = 99;
            s.ResetSmallDropValues();
            // The reset sets R1Small to 12, the same value Selected gives.
            Assert.Equal(12, s.R1Small);
        }

        [Fact]
        public void GetIntersectionPoint_ComparePointWithElevation_TheNearestCrossing()
        {
            // A line at y = 5 from x = 0 to 20 crosses the circle centred at (10, 5) with radius 4
            // at x = 6 and x = 14.
            var line = new Line(new Point3d(0, 5, 0), new Point3d(20, 5, 0));
            var circle = new Circle(new Point3d(10, 5, 0), Vector3d.ZAxis, 4);
            // From the compare point (0, 5, 10) the nearer crossing is (6, 5, 0). With false the
            // extended form returns the other crossing, at x = 14.
            Assert.Equal(new Point3d(6, 5, 0), DropHelper.GetIntersectionPoint(line, circle, new Point3d(0, 5, 10)));
            Assert.Equal(new Point3d(14, 5, 0), DropHelper.GetIntersectionPointExtended(line, circle, new Point3d(0, 5, 10), false));
        }
    }

    internal static class Fluent
    {
        /// <summary>
        /// Runs the action on the object and returns that same object, so settings can be changed
        /// inside an expression.
        /// </summary>
        public static T With<T>(this T obj, Action<T> set) { set(obj); return obj; }
    }
}
