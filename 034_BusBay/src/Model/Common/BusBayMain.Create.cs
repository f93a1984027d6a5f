/*
 * Builds a bus bay as an alignment next to the main alignment and lets the user place it
 * interactively. GetMouseStation shows a transient preview polyline while the cursor moves,
 * projects the picked point onto the main alignment and stores its station in PickedStation.
 * CreateBusBay then draws the outline for that station as a polyline, adds it to model space and
 * converts it into an alignment. Both return early when Bay is null.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace BusBay.Model.Common
{
    public partial class BusBayMain
    {
        /// <summary>
        /// The main alignment CreateBusBay places the bay beside; GetMouseStation takes its
        /// alignment id as a parameter instead.
        /// </summary>
        public AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment> AlignmentID { get; set; }
        /// <summary>
        /// Draws the preview during GetMouseStation, which adds the preview polyline before the
        /// prompt and erases it in its finally block.
        /// </summary>
        private readonly TransientManager tm;

        /// <summary>
        /// Draws the bay beside the main alignment as an alignment of its own, named, layered and styled
        /// from the settings. Null when there is no bay type or no outline could be built.
        /// </summary>
        public ObjectId CreateBusBay(Model.Settings settings)
            => CreateBusBay(settings.AlignmentName, settings.layerID, settings.AlignmentStyle, settings.AlignmentLabelStyle);

        public ObjectId CreateBusBay(string alignmentName, ObjectId layerId, string alignmentStyle, string alignmentLabelStyle)
        {
            if (Bay == null)
                return ObjectId.Null;
            var db = HostApplicationServices.WorkingDatabase;
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var mainAlignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForRead);
                var outline = new Polyline();
                // CreatePolyline fills the outline for the picked station, side and direction.
                // Fewer than two vertices means no outline was built; the early return leaves the
                // transaction uncommitted, so nothing is kept.
                CreatePolyline(PickedStation, Bay, Side, Direction, outline, mainAlignment);
                if (outline.NumberOfVertices < 2)
                    return ObjectId.Null;
                // The polyline has to be in the database before Alignment.Create can take its id;
                // EraseExistingEntities then removes it, leaving only the alignment.
                AddEntity(outline, ta);
                // The name is made unique from alignmentName, and the style and label set are
                // looked up by their names.
                var id = Alignment.Create(CivilDocument.GetCivilDocument(db), new PolylineOptions() { PlineId = outline.ObjectId, EraseExistingEntities = true },
                    Alignment.GetNextUniqueName(alignmentName), ObjectId.Null, layerId,
                    CivilHelper.GetAlignmentStyleId(ta, alignmentStyle), CivilHelper.GetAlignmentlabelSetId(ta, alignmentLabelStyle));
                ta.Commit();
                return id;
            }
        }

        /// <summary>
        /// Lets the user pick the bay's start station on the main alignment with a live preview of the bay;
        /// the station before the pick when it is cancelled or no main alignment is chosen.
        /// </summary>
        public double GetMouseStation(Model.Settings settings) => GetMouseStation(settings.MainAlignment, settings.PickedStation);

        public double GetMouseStation(ObjectId mainAlignment, double pickedStation)
        {
            if (mainAlignment.IsNull || Bay == null)
                return pickedStation;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                // Stored in the class's fields rather than locals, where the TrackMouse handler
                // registered below can reach them during the prompt.
                alignment = (Alignment)ta.GetObject(mainAlignment, OpenMode.ForRead);
                polyline1 = new Polyline();
                // The empty viewport collection shows the preview in every viewport.
                tm.AddTransient(polyline1, TransientDrawingMode.DirectShortTerm, 128, new IntegerCollection());
                ed.PointMonitor += TrackMouse;
                try
                {
                    var result = ed.GetPoint(new PromptPointOptions("\n" + global::BusBay.Properties.Resources.Place + ": "));
                    if (result.Status != PromptStatus.OK)
                        return pickedStation;
                    double station = double.NaN, offset = double.NaN;
                    // The pick may lie off the alignment, so it is first projected onto it without
                    // extending past the ends. This keeps the station within the alignment and the
                    // offset near zero.
                    Point3d closePoint = alignment.GetClosestPointTo(result.Value, false);
                    alignment.StationOffset(closePoint.X, closePoint.Y, ref station, ref offset);
                    PickedStation = station;
                    return station;
                }
                finally
                {
                    // Runs on success, cancel or exception: the handler is detached and the
                    // preview erased so nothing stays on screen, and the transaction, used only
                    // for reading, is committed.
                    ed.PointMonitor -= TrackMouse;
                    tm.EraseTransient(polyline1, new IntegerCollection());
                    ta.Commit();
                }
            }
        }

        /// <summary>Adds the entity to model space in the transaction.</summary>
        public void AddEntity(Autodesk.AutoCAD.DatabaseServices.Entity entity, Transaction ta)
        {
            // Uses the model space of the entity's own database, or of the working database when
            // the entity has none yet, as with a new outline.
            var modelSpace = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(entity.Database ?? HostApplicationServices.WorkingDatabase), OpenMode.ForWrite);
            modelSpace.AppendEntity(entity);
            ta.AddNewlyCreatedDBObject(entity, true);
        }
    }
}
