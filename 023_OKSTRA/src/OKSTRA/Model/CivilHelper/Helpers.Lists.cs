/*
 * Gathers the drawing content the OKSTRA export needs, by kind, along with the layer and style
 * names offered for mapping settings. Nearly every read goes through Read.Wrap, which opens one
 * transaction on the working database, runs a lambda with it and commits, so objects are opened
 * and their values copied out inside that transaction. Helpers that fill a list through an
 * instance method are created per call, and such a lambda returns 0 only to satisfy Wrap's result
 * type. DGMHelper, CorridorHelper and SuperelevationHelper instead keep static lists, which each
 * entry point resets before reading and then returns.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions.DatabaseServices;
using C3D.EmbankmentHatches;
using Oklabi.NET.Wrapper;
using OKSTRA.Model.Export;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.SettingsDataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;

namespace OKSTRA.Model.CivilHelper
{
    /// <summary>Runs a read in a transaction of the working database (the transaction is committed).</summary>
    internal static class Read
    {
        /// <summary>
        /// Wrap hands read a transaction and returns its result. Anything kept from it should be
        /// ids or copied values, since opened objects belong to the transaction and are closed when
        /// it is disposed.
        /// </summary>
        public static T Wrap<T>(Func<Transaction, T> read)
        {
            using var ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            var result = read(ta);
            // Commit is reached only if read returns. If read throws, the using disposes the
            // transaction uncommitted and the exception propagates.
            ta.Commit();
            return result;
        }

        /// <summary>Id → name of the styles of a collection.</summary>
        public static Dictionary<ObjectId, string> Names(IEnumerable<ObjectId> styles)
            => Wrap(ta => styles.ToDictionary(id => id, id => ((StyleBase)ta.GetObject(id, OpenMode.ForRead)).Name));
    }

    public partial class DrawingHelper
    {
        /// <summary>The layer of the name; layer 0 when the drawing has none of that name.</summary>
        public static ObjectId GetLayerID(string? name)
        {
            var db = HostApplicationServices.WorkingDatabase;
            return Read.Wrap(ta =>
            {
                var layers = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                // A null or empty name skips the lookup. A name the layer table lacks, such as a
                // status read from an OKSTRA file, also falls back to db.LayerZero.
                return !string.IsNullOrEmpty(name) && layers.Has(name) ? layers[name] : db.LayerZero;
            });
        }

        /// <summary>Id → name of every layer of the drawing.</summary>
        public static Dictionary<ObjectId, string> GetLayerIDS()
        {
            var db = HostApplicationServices.WorkingDatabase;
            return Read.Wrap(ta =>
            {
                var layers = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                return layers.Cast<ObjectId>().ToDictionary(id => id, id => ((LayerTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name);
            });
        }

        /// <summary>The layer an OKSTRA file names for an object (its communication object); layer 0 when none.</summary>
        public static ObjectId GetLayerIDFromCommunication(Kommunikationsobjekt? communication)
            => GetLayerID(communication?.Status);
    }

    public partial class PointsHelper
    {
        /// <summary>
        /// Each entry point creates a new PointsHelper, so no instance state carries over between
        /// calls. Its instance methods read through the transaction passed in.
        /// </summary>
        public static List<ExportablePoint> GetPointIds(StateData selectedState)
            => Read.Wrap(ta => new PointsHelper().GetCivilPoints(selectedState, ta));

        public static List<MappingObject> GetPointMappingObjects(List<SettingData> pointData)
        {
            var objects = new List<MappingObject>();
            // The list is filled through the captured objects variable, and the 0 only satisfies
            // Wrap's result type.
            Read.Wrap(ta => { new PointsHelper().GetCivilPointObjects(objects, pointData, ta); return 0; });
            return objects;
        }

        public static Dictionary<ObjectId, string> GetPointStyleNames(CivilDocument document)
        {
            var names = new Dictionary<ObjectId, string>();
            Read.Wrap(ta => { new PointsHelper().GetPointNameStyles(document, ta, names); return 0; });
            return names;
        }

        public static Dictionary<ObjectId, string> GetPointLaybelStyleNames(CivilDocument document)
        {
            var names = new Dictionary<ObjectId, string>();
            Read.Wrap(ta => { new PointsHelper().GetLabelNameStyles(document, ta, names); return 0; });
            return names;
        }

        /// <summary>
        /// A null communication object returns ObjectId.Null without opening a transaction.
        /// Otherwise the style is looked up in the active Civil document.
        /// </summary>
        public static ObjectId GetPointStyleByName(Kommunikationsobjekt? communication)
            => communication == null ? ObjectId.Null : Read.Wrap(ta => new PointsHelper().GetPointStyle(CivilApplication.ActiveDocument, ta, communication));

        public static ObjectId GetPointLaybelStyleByName(Kommunikationsobjekt? communication)
            => communication == null ? ObjectId.Null : Read.Wrap(ta => new PointsHelper().GetLabelStyle(CivilApplication.ActiveDocument, ta, communication));
    }

    public partial class LinesHelper
    {
        /// <summary>
        /// Collects the ids of model-space curves that LinesInfo recognises. ToList runs the filter
        /// at once, while ta is still open.
        /// </summary>
        private static IEnumerable<ObjectId> Curves(Transaction ta)
        {
            var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(HostApplicationServices.WorkingDatabase), OpenMode.ForRead);
            return ms.Cast<ObjectId>().Where(id => ta.GetObject(id, OpenMode.ForRead) is Curve c && LinesInfo.GetLineInfo(c) != null).ToList();
        }

        /// <summary>The lines, polylines, arcs, circles and feature lines of model space with their geometry and meaning (by layer).</summary>
        public static List<ExportableLine> GetLinesIds(StateData selectedState)
            => Read.Wrap(ta => Curves(ta).Select(id =>
            {
                // Curves returned only ids, so each curve is opened again here in the same
                // transaction.
                var curve = (Curve)ta.GetObject(id, OpenMode.ForRead);
                // The type is the runtime class name parsed as a LineType member. For example, a
                // Polyline becomes LineType.Polyline only if the enum has a member of that exact
                // name; otherwise it becomes LineType.Line.
                var type = Enum.TryParse<LineType>(curve.GetType().Name, out var t) ? t : LineType.Line;
                // The ! on GetLineInfo holds because Curves kept only curves whose line info is
                // not null.
                return new ExportableLine((ObjectId<Entity>)id)
                {
                    LayerName = curve.Layer,
                    Type = type,
                    geometryInfo = LinesInfo.GetLineInfo(curve)!.GetSegments(ta),
                    Fachbedeutung = selectedState.GetFachbedeutungByComparer(curve.Layer, FachDataType.Line),
                };
            }).ToList());

        public static List<MappingObject> GetLineMappingObject(List<SettingData> lineData)
        {
            var objects = new List<MappingObject>();
            // Every recognised curve goes to CreateMapppingObject, which adds its result to
            // objects.
            Read.Wrap(ta => { foreach (var id in Curves(ta)) CreateMapppingObject(ta, id, objects, lineData); return 0; });
            return objects;
        }
    }

    public partial class HatchesHelper
    {
        public static List<ExportableHatch> GetHatchIds(StateData selectedState)
        {
            // The helper is created outside the lambda because GetExportableHatches fills its
            // ListofHatches, and that list is read after the transaction ends.
            var helper = new HatchesHelper();
            Read.Wrap(ta => { helper.GetExportableHatches(ta, selectedState); return 0; });
            return helper.ListofHatches;
        }

        public static List<MappingObject> GetHatchMappingObject(List<SettingData> hatchData)
        {
            var objects = new List<MappingObject>();
            // Both lists are passed by ref, so if GetMapppingObjectLody replaces one, the
            // replacement is what gets returned, because objects is read only after Wrap.
            Read.Wrap(ta => { new HatchesHelper().GetMapppingObjectLody(ta, ref objects, ref hatchData); return 0; });
            return objects;
        }
    }

    public partial class TextHelper
    {
        public static Dictionary<ObjectId, string> GetTextStyles()
        {
            var db = HostApplicationServices.WorkingDatabase;
            return Read.Wrap(ta => ((TextStyleTable)ta.GetObject(db.TextStyleTableId, OpenMode.ForRead)).Cast<ObjectId>()
                .ToDictionary(id => id, id => ((TextStyleTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name));
        }

        private static IEnumerable<Entity> Texts(Transaction ta)
        {
            var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(HostApplicationServices.WorkingDatabase), OpenMode.ForRead);
            // Every model-space object is opened to test its type, and only MText and DBText
            // remain. ToList does this while ta is still open.
            return ms.Cast<ObjectId>().Select(id => ta.GetObject(id, OpenMode.ForRead)).Where(o => o is MText || o is DBText).Cast<Entity>().ToList();
        }

        /// <summary>The texts (MText, DBText) of model space with their font, size, colour, position and alignment.</summary>
        public static List<ExportableText> GetTextIds(StateData selectedState)
            => Read.Wrap(ta => Texts(ta).Select(entity =>
            {
                // Layer, meaning and colour are common to both text kinds. The colour is worked
                // out from the layer id together with the entity's own colour.
                var text = new ExportableText((ObjectId<Entity>)entity.ObjectId)
                {
                    LayerName = entity.Layer,
                    Fachbedeutung = selectedState.GetFachbedeutungByComparer(entity.Layer, FachDataType.Text),
                    Color = GetTextColor(entity.LayerId, ta, entity.Color),
                };
                // MText uses Location as both the location and the alignment point and adds the
                // box size. Its Attachment gives the insertion position and is also split into
                // horizontal and vertical alignment.
                if (entity is MText m)
                {
                    text.StyleName = m.TextStyleId.GetTextStyleName();
                    text.FontName = GetFontName(ta, m.TextStyleId);
                    text.Fontheight = m.TextHeight;
                    text.isTextBox = true;
                    text.Location = m.Location;
                    text.AlignmentPoint = m.Location;
                    text.Text = GetText(m);
                    // Rotation is converted by AngleConverter from the AutoCAD angle to the OKSTRA
                    // one, for both text kinds.
                    text.Rotaion = AngleConverter.AutoCADtoOkSTRA(m.Rotation);
                    text.WidthTextBox = GetWidth(m);
                    text.HeightTextBox = GetHeight(m);
                    text.Einfuegeposition = GetAttachment(m.Attachment);
                    text.HorizontalAlignment = GetAttachmentHorizontal(m.Attachment);
                    text.VerticalAlignment = GetAttachmentVertical(m.Attachment);
                }
                else if (entity is DBText d)
                {
                    // DBText has no text box, so isTextBox, WidthTextBox, HeightTextBox and
                    // Einfuegeposition keep their defaults.
                    text.StyleName = d.TextStyleId.GetTextStyleName();
                    text.FontName = GetFontName(ta, d.TextStyleId);
                    text.Fontheight = d.Height;
                    text.Location = d.Position;
                    // A text aligned other than left/base is placed by its alignment point.
                    text.AlignmentPoint = IsEqualToOrign(d.AlignmentPoint) ? d.Position : d.AlignmentPoint;
                    text.Text = d.TextString;
                    text.Rotaion = AngleConverter.AutoCADtoOkSTRA(d.Rotation);
                    text.HorizontalAlignment = GetHorizontalMode(d);
                    text.VerticalAlignment = GetVerticalMode(d);
                }
                return text;
            }).ToList());

        public static List<MappingObject> GetTextMappingObject(List<SettingData> textData)
            => Read.Wrap(ta => Texts(ta).Select(t => t.Layer).Distinct().Select(layer =>
            {
                // Builds one mapping object per distinct text layer. The setting is chosen in this
                // order: one whose Comparer equals the layer, one whose Description equals the
                // Sonstiges setting, the first setting, then a new empty SettingData. For example,
                // a layer with no Comparer match takes the Name of the Sonstiges row.
                var data = textData.FirstOrDefault(f => f.Comparer == layer)
                    ?? textData.FirstOrDefault(f => f.Description == Properties.Settings.Default.Sonstiges) ?? textData.FirstOrDefault() ?? new SettingData();
                // The style comes only from an exact Comparer match, so a layer that reached a
                // fallback gets an empty style.
                var style = textData.FirstOrDefault(f => f.Comparer == layer)?.Value1 ?? "";
                return new MappingObject(textData.Select(d => d.Name).ToList(), layer, style, "", data.Name, null!, "", "");
            }).ToList());
    }

    public partial class DGMHelper
    {
        /// <summary>
        /// These lists are static and shared by all callers, and GetDGMS replaces both before
        /// reading.
        /// </summary>
        private static Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
        private static List<ExportableDGM> ListofDGMS = new List<ExportableDGM>();

        /// <summary>The TIN surfaces of the drawing (read by the constructor).</summary>
        public static List<ExportableDGM> GetDGMS(CivilDocument document)
        {
            // Fresh collections are assigned before the helper is constructed, so one call's
            // surfaces never carry into the next.
            Names = new Dictionary<ObjectId, string>();
            ListofDGMS = new List<ExportableDGM>();
            // The instance itself is discarded; only its effect on the static list is used.
            _ = new DGMHelper();
            return ListofDGMS;
        }

        public static Dictionary<ObjectId, string> GetDGMStyles(CivilDocument document) => Read.Names(document.Styles.SurfaceStyles);
    }

    public partial class AlignmentHelper
    {
        /// <summary>The alignments with their elements, design speeds and FG/EG profiles.</summary>
        public static List<ExportableAlignment> GetAlignments(CivilDocument document)
            => Read.Wrap(ta => HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>().Select(id =>
            {
                var alignment = (Alignment)ta.GetObject(id, OpenMode.ForRead);
                // C3DType adds one to the numeric Civil alignment type, so the mapper's numbering
                // is offset by one: a Civil value of 0 becomes mapper value 1. Results are sorted
                // by name once all are read.
                return new ExportableAlignment(id)
                {
                    Name = alignment.Name,
                    Description = alignment.Description,
                    C3DType = (AlignmentTypeMapper)((int)alignment.AlignmentType + 1),
                    Geometry = GetAlignmentGeometry(alignment),
                    DesignSpeed = GetDesignSpeed(alignment),
                    Profiles = ProfileHelper.Getprofiles(ta, alignment.GetProfileIds()),
                };
            }).OrderBy(a => a.Name).ToList());

        public static Dictionary<ObjectId, string> GetAlignmentStyles(CivilDocument document) => Read.Names(document.Styles.AlignmentStyles);
        public static Dictionary<ObjectId, string> GetAlignmentlabelStyles(CivilDocument document) => Read.Names(document.Styles.LabelSetStyles.AlignmentLabelSetStyles);
        public static Dictionary<ObjectId, string> GetProfileStyles(CivilDocument document) => Read.Names(document.Styles.ProfileStyles);

        /// <summary>Name → id of every alignment of the drawing.</summary>
        public static Dictionary<string, ObjectId> GetAllAlignmentNames()
            => Read.Wrap(ta => HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>()
                .Select(id => (Alignment)ta.GetObject(id, OpenMode.ForRead)).GroupBy(a => a.Name).ToDictionary(g => g.Key, g => g.First().ObjectId));
    }

    public partial class ProfileHelper
    {
        /// <summary>The profile's vertices (station, elevation, curve radius).</summary>
        private static GeometryInfo GetGeometry(ProfilePVICollection pvis)
        {
            var geometry = new GeometryInfo();
            // Adds one ProfileEntity per vertex, in collection order. Radius takes the vertical
            // curve length when it is positive and 0 otherwise, so a vertex without a vertical
            // curve gets 0.
            foreach (ProfilePVI pvi in pvis)
                geometry.ProfileEntities.Add(new ProfileEntity { Station = pvi.Station, Elevation = pvi.Elevation, Radius = pvi.VerticalCurveLength > 0 ? pvi.VerticalCurveLength : 0 });
            return geometry;
        }
    }

    public partial class CorridorHelper
    {
        private static List<ExportableCorridor> Corridors = new List<ExportableCorridor>();

        /// <summary>The corridors with, per baseline, the cross sections of their link codes (read by the constructor).</summary>
        public static List<ExportableCorridor> GetCorridors()
        {
            // The list is reset before the helper is constructed, so each call returns only the
            // corridors gathered during that construction.
            Corridors = new List<ExportableCorridor>();
            _ = new CorridorHelper();
            return Corridors;
        }
    }

    public partial class SuperelevationHelper
    {
        /// <summary>
        /// These fields are static state shared with GetSuperelevationInformation, and each call to
        /// GetSuperElevationData replaces both.
        /// </summary>
        private static List<ExportableSuperelevation> ListofSuperelevations = new List<ExportableSuperelevation>();
        private static Dictionary<string, ObjectId> AllAlignments = new Dictionary<string, ObjectId>();

        /// <summary>The alignments with superelevation, per lane the cross slopes at the critical stations.</summary>
        public static List<ExportableSuperelevation> GetSuperElevationData(CivilDocument document)
        {
            ListofSuperelevations = new List<ExportableSuperelevation>();
            // GetAllAlignmentNames opens its own transaction, so the name-to-id map is built first
            // and is in place before the second transaction reads the superelevation.
            AllAlignments = AlignmentHelper.GetAllAlignmentNames();
            Read.Wrap(ta => { GetSuperelevationInformation(ta); return 0; });
            return ListofSuperelevations;
        }
    }

    public partial class EmbankmentHelper
    {
        /// <summary>The embankment hatches (block references holding the hatch settings) with their upper and lower edges.</summary>
        public static List<ExportableEmbankment> GetEmbankments()
            => Read.Wrap(ta => HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<BlockReference>().Select(id =>
            {
                var reference = (BlockReference)ta.GetObject(id, OpenMode.ForRead);
                // IsNull is tested first because a reference without an extension dictionary has
                // nothing to open. References that lack the entry return null, and the Where below
                // drops them.
                if (reference.ExtensionDictionary.IsNull || !((DBDictionary)ta.GetObject(reference.ExtensionDictionary, OpenMode.ForRead)).Contains(ExtensionName))
                    return null;
                // The UpperLine and LowerLine keys are the names under which
                // EditHatchDialogModel.SaveTo stores the boundary ids. Here they are cast back to
                // curve ids and turned into geometry in the same transaction.
                using var xData = ExtensionDictionary.Get(reference, ExtensionName, OpenMode.ForRead);
                return new ExportableEmbankment((ObjectId<BlockReference>)id)
                {
                    Name = reference.Name,
                    UpperCurves = GetGeometryInfos(xData.GetMany<ObjectId>("UpperLine").Select(i => (ObjectId<Curve>)i).ToList(), ta),
                    LowerCurves = GetGeometryInfos(xData.GetMany<ObjectId>("LowerLine").Select(i => (ObjectId<Curve>)i).ToList(), ta),
                };
            }).Where(e => e != null).Cast<ExportableEmbankment>().ToList());
    }
}
