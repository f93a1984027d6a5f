// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.EditorInput): the command line. Messages go to standard output;
// each prompt reads one line of Editor.Input (the host example's standard input): a point "x,y[,z]", an entity by its
// handle, a selection as handles separated by blanks, a keyword, a string or a number; an empty line is Enter
// (None, or the default), "Cancel" (or the end of the input) is Esc.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { None = 5000, Modeless = 5027, Other = 5028, OK = 5100, Keyword = -5005, Cancel = -5002, Error = -5001 }

    public class Editor
    {
        /// <summary>Where the prompts' answers are read from: the host example's standard input.</summary>
        public static TextReader Input { get; set; } = Console.In;
        /// <summary>Where messages and prompts are written.</summary>
        public static TextWriter Output { get; set; } = Console.Out;

        internal Editor(Document document) { Document = document; }

        public Document Document { get; }
        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;
        public bool IsQuiescent => true;
        public bool IsDragging => false;
        public event PointMonitorEventHandler PointMonitor;
        public event EventHandler SelectionAdded;

        public void WriteMessage(string message) => Output.Write(message);
        public void WriteMessage(string message, params object[] parameter) => Output.Write(parameter == null || parameter.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, parameter));

        private string Ask(string message)
        {
            Output.Write((message ?? string.Empty).TrimStart('\n') + ": ");
            var line = Input.ReadLine();
            Output.WriteLine(line ?? "<end of input>");
            return line?.Trim();
        }

        private static bool IsCancel(string line) => line == null || line.Equals("Cancel", StringComparison.OrdinalIgnoreCase) || line.Equals("Esc", StringComparison.OrdinalIgnoreCase);

        private static string MatchKeyword(KeywordCollection keywords, string line)
        {
            if (keywords == null || string.IsNullOrEmpty(line)) return null;
            foreach (var k in keywords)
                if (k.GlobalName.Equals(line, StringComparison.OrdinalIgnoreCase) || k.LocalName.Equals(line, StringComparison.OrdinalIgnoreCase)) return k.GlobalName;
            foreach (var k in keywords)
                if (k.LocalName.StartsWith(line, StringComparison.OrdinalIgnoreCase) || k.GlobalName.StartsWith(line, StringComparison.OrdinalIgnoreCase)) return k.GlobalName;
            return null;
        }

        internal static bool TryParsePoint(string line, out Point3d point)
        {
            point = Point3d.Origin;
            var parts = line.Split(',');
            if (parts.Length < 2 || parts.Length > 3) return false;
            var v = new double[3];
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])) return false;
            point = new Point3d(v[0], v[1], v[2]);
            return true;
        }

        private ObjectId ParseHandle(string line)
        {
            if (!long.TryParse(line, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long h)) return ObjectId.Null;
            return Document.Database.TryGetObjectId(new Handle(h), out var id) && !id.IsErased ? id : ObjectId.Null;
        }

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                var line = Ask(options.Message + options.KeywordText());
                if (IsCancel(line)) return new PromptPointResult(PromptStatus.Cancel);
                if (line.Length == 0) return options.AllowNone ? new PromptPointResult(PromptStatus.None) : new PromptPointResult(PromptStatus.Cancel);
                var kw = MatchKeyword(options.Keywords, line);
                if (kw != null) return new PromptPointResult(PromptStatus.Keyword) { StringResult = kw };
                if (TryParsePoint(line, out var p))
                {
                    var m = new PointMonitorEventArgs(p);
                    PointMonitor?.Invoke(this, m);
                    return new PromptPointResult(PromptStatus.OK) { Value = p };
                }
                WriteMessage("\nPoint or option keyword required.");
            }
        }

        public PromptPointResult GetCorner(PromptCornerOptions options) => GetPoint(new PromptPointOptions(options.Message));
        public PromptPointResult GetCorner(string message, Point3d basePoint) => GetPoint(new PromptPointOptions(message));

        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));

        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                var line = Ask(options.Message + options.KeywordText());
                if (IsCancel(line)) return new PromptEntityResult(PromptStatus.Cancel);
                if (line.Length == 0) return new PromptEntityResult(options.AllowNone ? PromptStatus.None : PromptStatus.Error);
                var kw = MatchKeyword(options.Keywords, line);
                if (kw != null) return new PromptEntityResult(PromptStatus.Keyword) { StringResult = kw };
                var parts = line.Split(new[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
                var id = ParseHandle(parts[0]);
                if (id.IsNull || !(id.Database.Find(id.OldId) is Entity entity))
                {
                    WriteMessage("\n1 was not found.");
                    continue;
                }
                if (!options.IsAllowed(entity.GetType()))
                {
                    WriteMessage("\n" + (options.RejectMessage ?? "Invalid selection.").TrimStart('\n'));
                    continue;
                }
                var picked = parts.Length > 1 && TryParsePoint(parts[1], out var pp) ? pp : PickPoint(entity);
                return new PromptEntityResult(PromptStatus.OK) { ObjectId = id, PickedPoint = picked };
            }
        }

        private static Point3d PickPoint(Entity entity)
        {
            if (entity is Curve c) { try { return c.GetPointAtParameter((c.StartParam + c.EndParam) / 2); } catch (Exception) { } }
            var b = entity.Bounds;
            return b == null ? Point3d.Origin : new Point3d((b.Value.MinPoint.X + b.Value.MaxPoint.X) / 2, (b.Value.MinPoint.Y + b.Value.MaxPoint.Y) / 2, b.Value.MinPoint.Z);
        }

        public PromptNestedEntityResult GetNestedEntity(string message) => GetNestedEntity(new PromptNestedEntityOptions(message));
        public PromptNestedEntityResult GetNestedEntity(PromptNestedEntityOptions options)
        {
            var r = GetEntity(new PromptEntityOptions(options.Message) { AllowNone = options.AllowNone });
            return new PromptNestedEntityResult(r.Status) { ObjectId = r.ObjectId, PickedPoint = r.PickedPoint, StringResult = r.StringResult };
        }

        public PromptResult GetKeywords(string message, params string[] globalKeywords)
        {
            var o = new PromptKeywordOptions(message);
            foreach (var k in globalKeywords) o.Keywords.Add(k);
            return GetKeywords(o);
        }

        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            while (true)
            {
                var line = Ask(options.Message + options.KeywordText());
                if (IsCancel(line)) return new PromptResult(PromptStatus.Cancel);
                if (line.Length == 0)
                {
                    if (!string.IsNullOrEmpty(options.Keywords.Default)) return new PromptResult(PromptStatus.OK) { StringResult = options.Keywords.Default };
                    if (options.AllowNone) return new PromptResult(PromptStatus.None);
                    continue;
                }
                var kw = MatchKeyword(options.Keywords, line);
                if (kw != null) return new PromptResult(PromptStatus.OK) { StringResult = kw };
                if (options.AllowArbitraryInput) return new PromptResult(PromptStatus.OK) { StringResult = line };
                WriteMessage("\nInvalid option keyword.");
            }
        }

        public PromptResult GetString(string message) => GetString(new PromptStringOptions(message));

        public PromptResult GetString(PromptStringOptions options)
        {
            var line = Input == null ? null : Ask(options.Message);
            if (line == null || line.Equals("Cancel", StringComparison.OrdinalIgnoreCase)) return new PromptResult(PromptStatus.Cancel);
            if (line.Length == 0 && options.UseDefaultValue) return new PromptResult(PromptStatus.OK) { StringResult = options.DefaultValue };
            if (!options.AllowSpaces && line.Contains(" ")) line = line.Substring(0, line.IndexOf(' '));
            return new PromptResult(PromptStatus.OK) { StringResult = line };
        }

        public PromptDoubleResult GetDouble(string message) => GetDouble(new PromptDoubleOptions(message));
        public PromptDoubleResult GetDouble(PromptDoubleOptions options) => GetNumber<PromptDoubleResult, double>(options, options.DefaultValue, v => (!options.AllowNegative && v < 0) || (!options.AllowZero && v == 0) ? "Value must be positive and nonzero." : null);
        public PromptDoubleResult GetDistance(string message) => GetDouble(new PromptDoubleOptions(message));
        public PromptDoubleResult GetDistance(PromptDistanceOptions options) => GetNumber<PromptDoubleResult, double>(options, options.DefaultValue, v => (!options.AllowNegative && v < 0) || (!options.AllowZero && v == 0) ? "Value must be positive and nonzero." : null);
        public PromptDoubleResult GetAngle(string message) => GetDouble(new PromptDoubleOptions(message));
        public PromptDoubleResult GetAngle(PromptAngleOptions options) => GetNumber<PromptDoubleResult, double>(options, options.DefaultValue, v => null);

        public PromptIntegerResult GetInteger(string message) => GetInteger(new PromptIntegerOptions(message));
        public PromptIntegerResult GetInteger(PromptIntegerOptions options) => GetNumber<PromptIntegerResult, int>(options, options.DefaultValue, v =>
            (!options.AllowNegative && v < 0) || (!options.AllowZero && v == 0) ? "Value must be positive and nonzero." :
            (options.LowerLimit != int.MinValue || options.UpperLimit != int.MaxValue) && (v < options.LowerLimit || v > options.UpperLimit) ? $"Requires an integer between {options.LowerLimit} and {options.UpperLimit}." : null);

        private TResult GetNumber<TResult, T>(PromptNumericalOptions options, T defaultValue, Func<T, string> check) where TResult : PromptNumericalResult<T>, new()
        {
            while (true)
            {
                var line = Ask(options.Message + options.KeywordText());
                if (IsCancel(line)) return new TResult { Status = PromptStatus.Cancel };
                if (line.Length == 0)
                {
                    if (options.UseDefaultValue) return new TResult { Status = PromptStatus.OK, Value = defaultValue };
                    if (options.AllowNone) return new TResult { Status = PromptStatus.None };
                    continue;
                }
                var kw = MatchKeyword(options.Keywords, line);
                if (kw != null) return new TResult { Status = PromptStatus.Keyword, StringResult = kw };
                if (double.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && (typeof(T) == typeof(double) || d == Math.Floor(d)))
                {
                    var v = (T)Convert.ChangeType(d, typeof(T), CultureInfo.InvariantCulture);
                    var error = check(v);
                    if (error == null) return new TResult { Status = PromptStatus.OK, Value = v };
                    WriteMessage("\n" + error);
                    continue;
                }
                WriteMessage("\nRequires numeric value.");
            }
        }

        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions(), null);
        public PromptSelectionResult GetSelection(SelectionFilter filter) => GetSelection(new PromptSelectionOptions(), filter);
        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => GetSelection(options, null);

        /// <summary>Reads the handles of the selected entities (blank separated, "ALL" for everything); the filter applies.</summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            var line = Ask(options.MessageForAdding ?? "Select objects");
            if (IsCancel(line)) return new PromptSelectionResult(PromptStatus.Cancel, null);
            IEnumerable<ObjectId> ids = line.Equals("ALL", StringComparison.OrdinalIgnoreCase)
                ? ModelSpaceIds()
                : line.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(ParseHandle).Where(id => !id.IsNull);
            var selected = ids.Where(id => filter == null || filter.Matches((Entity)id.Database.Find(id.OldId))).ToList();
            if (options.SingleOnly && selected.Count > 1) selected = selected.Take(1).ToList();
            return selected.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(selected));
        }

        public PromptSelectionResult SelectAll() => SelectAll(null);

        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            var selected = ModelSpaceIds().Where(id => filter == null || filter.Matches((Entity)id.Database.Find(id.OldId))).ToList();
            return selected.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(selected));
        }

        public PromptSelectionResult SelectImplied() => new PromptSelectionResult(PromptStatus.Error, null);
        public void SetImpliedSelection(ObjectId[] selectedObjects) { }
        public ObjectId CurrentViewportObjectId { get; set; }
        public void SetImpliedSelection(SelectionSet selectionSet) { }
        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2) => SelectWindow(pt1, pt2, null);
        public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2) => SelectCrossingWindow(pt1, pt2, null);
        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2, SelectionFilter filter) => SelectInBox(pt1, pt2, filter, false);
        public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2, SelectionFilter filter) => SelectInBox(pt1, pt2, filter, true);

        private PromptSelectionResult SelectInBox(Point3d a, Point3d b, SelectionFilter filter, bool crossing)
        {
            double x0 = Math.Min(a.X, b.X), x1 = Math.Max(a.X, b.X), y0 = Math.Min(a.Y, b.Y), y1 = Math.Max(a.Y, b.Y);
            var selected = new List<ObjectId>();
            foreach (var id in ModelSpaceIds())
            {
                var e = (Entity)id.Database.Find(id.OldId);
                var ext = e.Bounds;
                if (ext == null || (filter != null && !filter.Matches(e))) continue;
                var mn = ext.Value.MinPoint; var mx = ext.Value.MaxPoint;
                bool inside = mn.X >= x0 && mx.X <= x1 && mn.Y >= y0 && mx.Y <= y1;
                bool touches = mn.X <= x1 && mx.X >= x0 && mn.Y <= y1 && mx.Y >= y0;
                if (inside || (crossing && touches)) selected.Add(id);
            }
            return selected.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(selected));
        }

        private IEnumerable<ObjectId> ModelSpaceIds()
        {
            var db = Document.Database;
            var ms = (BlockTableRecord)db.Find(db.ModelSpaceId.OldId);
            return ms.ToList();
        }

        public void Regen() { }
        public void UpdateScreen() { }
        public void UpdateTiledViewportsFromDatabase() { }
        public void UpdateTiledViewportsInDatabase() { }
        public ViewTableRecord GetCurrentView() => _view ?? (_view = new ViewTableRecord());
        public void SetCurrentView(ViewTableRecord value) { _view = value; }
        private ViewTableRecord _view;
        public PromptResult Drag(Jig jig) => new PromptResult(PromptStatus.Cancel);
        public void TurnForcedPickOn() { }
        public void TurnForcedPickOff() { }
        public Point3d PointToWorld(System.Windows.Point pt) => new Point3d(pt.X, pt.Y, 0);
        public void Command(params object[] parameter) => WriteMessage("\n[Command] " + string.Join(" ", parameter) + "\n");
        /// <summary>Lets a modal dialog step aside while the user answers prompts; the stand-in's prompts read their input, so nothing moves.</summary>
        public EditorUserInteraction StartUserInteraction(System.Windows.Forms.Control modalForm) => new EditorUserInteraction();
    }

    public sealed class EditorUserInteraction : IDisposable
    {
        public void End() { }
        public void Dispose() { }
    }

    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);

    public class PointMonitorEventArgs : EventArgs
    {
        internal PointMonitorEventArgs(Point3d point) { Context = new InputPointContext(point); }
        public InputPointContext Context { get; }
        public void AppendToolTipText(string value) { }
    }

    public class InputPointContext
    {
        internal InputPointContext(Point3d point) { ComputedPoint = RawPoint = point; }
        public Point3d ComputedPoint { get; }
        public Point3d RawPoint { get; }
        public FullSubentityPath[] GetPickedEntities() => new FullSubentityPath[0];
    }

    public struct FullSubentityPath
    {
        public ObjectId[] GetObjectIds() => new ObjectId[0];
    }

    public abstract class Jig { }
}
