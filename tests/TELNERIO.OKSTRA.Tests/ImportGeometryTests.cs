/*
 * Tests GeometryConverter.GetPolyline, which turns OKSTRA wrapper geometry into a polyline in
 * model space. Each test reads a drawing from a JSON file with no objects. The first builds a line
 * from a straight run and a quarter arc, then checks the arc's bulge, the total length and the
 * elevation. The second draws a plain line and checks that it lands on the layer passed in.
 */
using System;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Oklabi_NET;
using OKSTRA.Model.CivilHelper;
using Xunit;

namespace TELNERIO.OKSTRA.Tests
{
    // The import dialog's rows hold WPF types, so the import cannot be created under Mono; this is the geometry it
    // rests on: an OKSTRA line of a straight run and an arc becomes a polyline with the arc's bulge.
    public class ImportGeometryTests
    {
        /// <summary>
        /// Every point is created at z = 2; that height becomes the polyline's elevation.
        /// </summary>
        private static GeoPunkt P(double x, double y) => GeoPunkt.Erzeuge(Koordinate.Erzeuge(x, y, 2));

        [Fact]
        public void OkstraLineWithArc_BecomesPolylineWithBulge()
        {
            var line = GeoLinie.Erzeuge();
            var straight = GeoLinie.Erzeuge();
            straight.FuegeHinzu(P(0, 0));
            straight.FuegeHinzu(P(10, 0));
            line.FuegeHinzu(AnyType.Erzeuge(straight));
            // a quarter circle about (10,10): start, end, middle
            var arc = AnyType.Erzeuge(P(10, 0), true);
            arc.FuegeHinzu(P(20, 10));
            arc.FuegeHinzu(P(10 + 10 * Math.Sin(Math.PI / 4), 10 - 10 * Math.Cos(Math.PI / 4)));
            arc.Setze<Geometrie>(GeoKreisbogen.Erzeuge(arc));
            line.FuegeHinzu(arc);

            var path = Path.GetTempFileName();
            File.WriteAllText(path, @"{""Objects"": []}");
            var db = new Database(false, true);
            db.ReadDwgFile(path, FileShare.Read, true, "");
            using var ta = db.TransactionManager.StartTransaction();
            var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
            var polyline = (Polyline)GeometryConverter.GetPolyline(line, db.LayerZero, ta, ms);

            // The arc's vertex carries a bulge of tan(π/8) ≈ 0.4142, the bulge of a 90° arc.
            Assert.Equal(Math.Tan(Math.PI / 8), polyline.GetBulgeAt(2), 6);
            // The length is 10 for the straight plus a quarter of a circle with radius 10: 2π·10/4
            // = 5π.
            Assert.Equal(10 + Math.PI * 5, polyline.Length, 6);
            Assert.Equal(2, polyline.Elevation);
        }

        [Fact]
        public void OkstraLine_IsDrawnOnItsMappedLayer()
        {
            var line = GeoLinie.Erzeuge();
            line.FuegeHinzu(P(0, 0));
            line.FuegeHinzu(P(10, 0));

            var path = Path.GetTempFileName();
            File.WriteAllText(path, @"{""Objects"": []}");
            var db = new Database(false, true);
            db.ReadDwgFile(path, FileShare.Read, true, "");
            // The working database is set to this drawing for the call and cleared in finally, so
            // it does not stay pointing at it after the test.
            HostApplicationServices.WorkingDatabase = db;
            try
            {
                using var ta = db.TransactionManager.StartTransaction();
                var layers = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForWrite);
                var layer = new LayerTableRecord { Name = "Bordstein" };
                var layerId = layers.Add(layer);
                ta.AddNewlyCreatedDBObject(layer, true);
                var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                // The layer is created in the same transaction and its id is passed in; the
                // polyline must end up on that layer.
                Assert.Equal(layerId, GeometryConverter.GetPolyline(line, layerId, ta, ms).LayerId);
            }
            finally
            {
                HostApplicationServices.WorkingDatabase = null;
            }
        }
    }
}
