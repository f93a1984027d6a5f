using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using TurningSystems.Extensions;
using TurningSystems.Model;
using TurningSystems.TSTypes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TurningSystems.Tests
{
    // The eight turning-system types hold WPF sketches (Viewbox fields), so Mono cannot load them: the dialog
    // and everything that calls a type (CreateAlignment.Create, the trim of an existing corridor) do not run here.
    // The tests fill the model as the dialog does, with the lines of a placed type 1 kept in road.dwg
    // (handles 500-520, as CreateAlignment names them), and call what the dialog's Preview / OK / Delete hand on to.
    public class TurningSystemsTests
    {
        private static Host.PluginHost host;

        private static Document Open()
        {
            Editor.Output = new StringWriter();
            host = host ?? new Host.PluginHost();
            var doc = host.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "road.dwg"));
            if (Addin.Instance == null)
                host.Load(typeof(Addin).Assembly.Location);
            DWGObjects.Dispose();
            return doc;
        }

        private static ObjectId Id(Document doc, long handle) => doc.Database.GetObjectId(false, new Handle(handle), 0);

        private static T Read<T, TObj>(ObjectId id, Func<TObj, T> read) where TObj : DBObject
        {
            using (var ta = id.Database.TransactionManager.StartTransaction())
                return read((TObj)ta.GetObject(id, OpenMode.ForRead));
        }

        // The model as the dialog leaves it: road, its profile, station at the road's end, a layer, a surface,
        // the default assembly set imported, and the lines of the placed type found by their names.
        private static TurningSystemModel Model(Document doc)
        {
            AssemblySetModel.Reset();
            AssemblySetModel.GetAssemblySet(AssemblySetModel.DefaultFile, out var assemblySet);
            Assert.True(assemblySet.ImportAssembly(out var notImported), "import");
            Assert.Equal(new[] { "Wendeanlagen Fahrbahn" }, notImported);
            var model = new TurningSystemModel
            {
                IdAlignment = Id(doc, 0x100),
                IdProfile = Id(doc, 0x200),
                Station = 200,
                NameLayerTurningSystem = "0",
                NameProfileStyle = "Standard",
                NameProfileLabelStyle = "Standard",
                AssemblySet = assemblySet,
            };
            model.NameSite = "DGM";
            model.CreateAlignment = new CreateAlignment();
            foreach (TSAlignmentSide side in new[] { TSAlignmentSide.AlignmentRightSide, TSAlignmentSide.Left, TSAlignmentSide.Right })
                model.CreateAlignment.TempAlignments[side] = "TurningSystem_Road_200_" + side;
            model.CreateAlignment.RestoreIds();
            return model;
        }

        [Fact]
        public void CreateTurningSystem_PreviewInNewCorridor_BaselinePerLineWithAssemblyTargetsAndProfiles()
        {
            var doc = Open();
            var model = Model(doc);
            Assert.Equal("Road", model.NameOldCorridor);
            model.IsCreateNewCorridor = true;

            model.CreateCorridor = new CreateCorridor();
            var corridorId = model.CreateCorridor.Create(model);

            Assert.Equal("_TurningSystem_Road_200", Read<string, Corridor>(corridorId, c => c.Name));
            var regions = Read<List<(string, string, BaselineRegion)>, Corridor>(corridorId, c => c.Baselines.Select(b =>
                (b.Name, ((Assembly)b.BaselineRegions[0].AssemblyId.GetObject(OpenMode.ForRead)).Name, b.BaselineRegions[0])).ToList());
            Assert.Equal(new[] { "Wendeanlagen Fahrbahn", "Wendeanlagen linksseitig", "Wendeanlagen rechtsseitig" }, regions.Select(r => r.Item2));
            var carriageway = regions[0].Item3.GetTargets().Cast<SubassemblyTargetInfo>().ToDictionary(t => t.LogicalName);
            Assert.Equal(new[] { Id(doc, 0x510), Id(doc, 0x520) }, carriageway["TargetHA"].TargetIds.Cast<ObjectId>());
            Assert.Equal(SubassemblyTargetToOption.BothTracked, carriageway["TargetHA"].TargetToOption);
            Assert.Equal(Id(doc, 0x210), carriageway["TargetDTM"].TargetIds[0]);
            // the profile of the left edge follows the road's profile (100 at 0, 102 at 200)
            var profileId = carriageway["TargetVA"].TargetIds[0];
            Assert.Equal(101.8825, Read<double, Profile>(profileId, p => p.ElevationAt(p.StartingStation)), 3);
            // the old corridor is untouched, the new one and the profiles are temporary objects
            Assert.Equal(200, Read<double, Corridor>(Id(doc, 0x400), c => c.Baselines[0].BaselineRegions[0].EndStation));
            Assert.Equal(3, model.TempObjects.Cast<ObjectId>().Count(id => Read<bool, DBObject>(id, o => o is Profile)));
        }

        [Fact]
        public void ChangeTurningSystem_ModelSavedOnOk_ReadBackFromPickedAlignmentFindsItsObjects()
        {
            var doc = Open();
            var model = Model(doc);
            model.IsCreateNewCorridor = true;
            model.CreateCorridor = new CreateCorridor();
            var corridorId = model.CreateCorridor.Create(model);
            LinkTurningSystem.SaveTurningSystemSettings(model);   // OK

            // ChangeDeleteTurningSystem: the model from the right side of the picked system, its ids found again
            DWGObjects.Dispose();
            var saved = ((ObjectId<Alignment>)Id(doc, 0x500)).GetSavedValue<TurningSystemModel>(0);
            saved.RestoreIds();

            Assert.Equal(Id(doc, 0x100), saved.IdAlignment.OId);
            Assert.Equal(Id(doc, 0x200), saved.IdProfile.OId);
            Assert.Equal(200, saved.Station.Value);
            Assert.Equal("Wendeanlagen linksseitig", saved.AssemblySet.AssemblyLeftEdge);
            Assert.Equal(corridorId, saved.CreateCorridor.TempObject);
            Assert.Equal(model.TempObjects.Cast<ObjectId>().Concat(new[] { Id(doc, 0x500), Id(doc, 0x510), Id(doc, 0x520), corridorId }).OrderBy(i => i.Handle.Value),
                saved.TempObjects.Cast<ObjectId>().OrderBy(i => i.Handle.Value));
            Assert.Null(((ObjectId<Alignment>)Id(doc, 0x510)).GetSavedValue<TurningSystemModel>(0));
        }

        [Fact]
        public void DeleteTurningSystem_InExistingCorridor_ObjectsErasedAndCutRegionGivenBack()
        {
            var doc = Open();
            var model = Model(doc);
            // what OK left in the road's corridor: its region cut back to the system's start, a baseline of the system
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                var corridor = (Corridor)ta.GetObject(Id(doc, 0x400), OpenMode.ForWrite);
                corridor.Baselines[0].BaselineRegions[0].EndStation = 188.25;
                corridor.Baselines.Add("Baseline_AlignmentRightSide_200", Id(doc, 0x500), ObjectId.Null);
                ta.Commit();
            }
            model.CreateCorridor = new CreateCorridor
            {
                OldCorridorName = "Road",
                TempBaselines = new List<string> { "Baseline_AlignmentRightSide_200" },
                TempStations = new List<(double, double, string)> { (188.25, 200, "Wendeanlagen Fahrbahn") },
            };
            model.RestoreIds();

            // the dialog's Delete: ResetPreview, then close without undo
            TurningSystems.Extensions.Extensions.DeleteObject(ref model.TempObjects);
            model.ResetOriginalCorridor();
            model.SetCorridorPageParameters();
            model.ClearPreviewIds();

            Assert.All(new long[] { 0x500, 0x510, 0x520 }, h => Assert.True(Id(doc, h).IsErased));
            var regions = Read<List<BaselineRegion>, Corridor>(Id(doc, 0x400), c => c.Baselines.SelectMany(b => b.BaselineRegions).ToList());
            Assert.Equal(1, Read<int, Corridor>(Id(doc, 0x400), c => c.Baselines.Count));
            Assert.Equal("R 1", Assert.Single(regions).Name);
            Assert.Equal(0, regions[0].StartStation);
            Assert.Equal(200, regions[0].EndStation, 3);
            Assert.Empty(model.CreateCorridor.TempStations);
        }

        [Fact]
        public void AlignmentOfAnEdge_TangentsAndRightTurningArc_FollowThePolylineFromItsStart()
        {
            var doc = Open();
            var edge = new Polyline();
            edge.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
            edge.AddVertexAt(1, new Point2d(10, 0), -Math.Tan(Math.PI / 8), 0, 0);   // quarter circle turning right
            edge.AddVertexAt(2, new Point2d(15, -5), 0, 0, 0);
            edge.AddVertexAt(3, new Point2d(15, -20), 0, 0, 0);
            var id = Autodesk.Civil.DatabaseServices.Alignment.Create(Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument, "Edge", "", "0", "Standard", "Standard");

            TurningSystems.Extensions.Extensions.AddAlignmentEntities(id, edge);

            Assert.Equal(10 + Math.PI * 5 / 2 + 15, Read<double, Alignment>(id, a => a.Length), 6);
            Assert.Equal(0, Read<double, Alignment>(id, a => a.EndPoint.DistanceTo(new Point3d(15, -20, 0))), 6);
            Assert.Equal(0, Read<double, Alignment>(id, a => a.GetPointAtDist(10 + Math.PI * 5 / 4).DistanceTo(new Point3d(10 + 5 * Math.Sqrt(0.5), -5 + 5 * Math.Sqrt(0.5), 0))), 6);
        }
    }
}
