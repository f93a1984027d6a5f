/*
 * Checks that the OKSTRA wrapper reads a sample file, writes the objects back through its own
 * Database and ExportService, and then reads the result with the same objects, relations and
 * geometry. The same assertions run on both reads. A file whose schema version is not among the
 * accepted ones reads as null.
 */
using Oklabi.NET;
using Oklabi.NET.Wrapper;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using Oklabi_NET;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Oklabi.NET.Wrapper.Tests
{
    public class RoundTripTests
    {
        private static readonly string Small = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "small.xml");

        /// <summary>
        /// Reads with schema versions 2.017 and 2.022 accepted and disposes the service straight
        /// away; the service returned through the out parameter still answers properties such as
        /// BundesLand.
        /// </summary>
        private static HashSet<OkstraObject> Read(string file, out ImportService service)
        {
            service = new ImportService();
            var objects = service.Read(new FileInfo(file), "2.017", "2.022");
            service.DisposeOkstraService();
            return objects;
        }

        [Fact]
        public void ReadWriteRead_KeepsObjectsRelationsAndGeometry()
        {
            var read = Read(Small, out var service);
            Assert.Equal("Bayern", service.BundesLand);
            Assert.Equal(5, read.Count); // the unknown class is not read

            // Written again with the wrapper's database and read back.
            var db = new Database(OkstraVersion.Parse("2.022"), FblVersion.Erzeuge(1, 2, "Bayern"));
            foreach (var o in read)
                db.Add(o);
            // A unique temp name keeps runs apart, and the file is deleted once it has been read
            // back.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            new ExportService(db.Datenbestand).Write(new FileInfo(file), new Dictionary<eMetadaten, string> { { eMetadaten.ANWENDUNGSPROGRAMM, "Test" } });
            var again = Read(file, out service);
            File.Delete(file);

            // Running the same assertions on both sets shows that the write kept what the first
            // read produced.
            foreach (var objects in new[] { read, again })
            {
                var achse = objects.OfType<Achse>().Single();
                Assert.Equal("Achse 1", achse.Bezeichnung);
                // the file names only the gradient's side of the relation
                var gradiente = Assert.Single(achse.hat_Gradiente);
                // Same instance: the back reference resolves to this very Achse object, not to a
                // copy of it.
                Assert.Same(achse, gradiente.gehoert_zu_Achse);
                var koor = Assert.Single(gradiente.hat_Grad_Koor);
                Assert.Equal(100.5, koor.Station);
                Assert.Equal(52.25, koor.Hoehe);

                var linie = objects.OfType<allgemeines_Linienobjekt>().Single().Liniengeometrie;
                var teile = linie.GibKomponenten().ToList();
                Assert.IsType<GeoLinie>(teile[0]);
                var bogen = Assert.IsType<GeoKreisbogen>(teile[1]);
                // The arc ends at x 20, exact to six places.
                Assert.Equal(20, bogen.GibEndPunkt().X(), 6);
                Assert.Equal(17.071, bogen.GibZentrum().X(), 3); // written with 3 decimals (the default precision)
                Assert.Equal(0, linie.GibAnfangsPunkt().X());
                Assert.Equal(10, linie.GibEndPunkt().Y(), 6);

                var baum = objects.OfType<Baum>().Single();
                Assert.Equal("TILIA", baum.Baumgattung);
                Assert.Equal(6, baum.Multigeometrie.Punktgeometrie.Y());
            }
        }

        [Fact]
        public void Read_OtherSchemaVersion_GivesNoObjects()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // Only the version attribute changes, to a version the reader does not accept.
            File.WriteAllText(file, File.ReadAllText(Small).Replace("version=\"2.022\"", "version=\"1.014\""));
            // Read returns null here, not an empty set.
            Assert.Null(Read(file, out _));
            File.Delete(file);
        }
    }
}
