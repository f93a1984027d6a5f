// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.EditorInput): prompt options and results, keywords, selection
// sets and selection filters (by DXF name, layer and colour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.EditorInput
{
    public class Keyword
    {
        public Keyword(string globalName, string localName, string displayName) { GlobalName = globalName; LocalName = localName; DisplayName = displayName; }
        public string GlobalName { get; set; }
        public string LocalName { get; set; }
        public string DisplayName { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool IsReadOnly => false;
    }

    public class KeywordCollection : IEnumerable<Keyword>
    {
        private readonly List<Keyword> _keywords = new List<Keyword>();
        public string Default { get; set; }
        public int Count => _keywords.Count;
        public Keyword this[int index] => _keywords[index];
        public void Add(string globalName) => Add(globalName, globalName, globalName);
        public void Add(string globalName, string localName) => Add(globalName, localName, localName);
        public void Add(string globalName, string localName, string displayName) => _keywords.Add(new Keyword(globalName, localName, displayName));
        public void Add(string globalName, string localName, string displayName, bool visible, bool enabled) => _keywords.Add(new Keyword(globalName, localName, displayName) { Visible = visible, Enabled = enabled });
        public void Clear() => _keywords.Clear();
        public string GetDisplayString(bool showNoDefault) => "[" + string.Join("/", _keywords.Select(k => k.DisplayName)) + "]";
        public IEnumerator<Keyword> GetEnumerator() => _keywords.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AppendKeywordsToMessage { get; set; } = true;
        public bool IsReadOnly => false;
        /// <summary>
        /// The bracketed part of the prompt is dropped, and each global keyword is added as its own
        /// local and display name; AutoCAD instead takes the local keyword names from the bracketed
        /// list.
        /// </summary>
        public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords)
        {
            int i = messageAndKeywords.IndexOf('[');
            Message = i < 0 ? messageAndKeywords : messageAndKeywords.Substring(0, i).TrimEnd();
            foreach (var k in globalKeywords.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) Keywords.Add(k);
        }
        internal string KeywordText() => Keywords.Count == 0 || !AppendKeywordsToMessage ? string.Empty : " " + Keywords.GetDisplayString(true);
    }

    public class PromptEditorOptions : PromptOptions { protected PromptEditorOptions(string message) : base(message) { } }

    public abstract class PromptCornerOptionsBase : PromptEditorOptions
    {
        protected PromptCornerOptionsBase(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool AllowArbitraryInput { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public bool UseDashedLine { get; set; }
        public bool LimitsChecked { get; set; }
    }

    public class PromptPointOptions : PromptCornerOptionsBase
    {
        public PromptPointOptions(string message) : base(message) { }
        public PromptPointOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords) { SetMessageAndKeywords(messageAndKeywords, globalKeywords); }
    }

    public class PromptCornerOptions : PromptCornerOptionsBase
    {
        public PromptCornerOptions(string message, Point3d basePoint) : base(message) { BasePoint = basePoint; }
    }

    public class PromptEntityOptions : PromptEditorOptions
    {
        private readonly List<Tuple<Type, bool>> _allowed = new List<Tuple<Type, bool>>();
        public PromptEntityOptions(string message) : base(message) { }
        public PromptEntityOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords) { SetMessageAndKeywords(messageAndKeywords, globalKeywords); }
        public bool AllowNone { get; set; }
        public bool AllowObjectOnLockedLayer { get; set; }
        internal string RejectMessage { get; private set; }
        public void SetRejectMessage(string message) => RejectMessage = message;
        /// <summary>
        /// No check is made here that a reject message was set; AutoCAD throws if AddAllowedClass
        /// is called before SetRejectMessage.
        /// </summary>
        public void AddAllowedClass(Type type, bool exactMatch) => _allowed.Add(Tuple.Create(type, exactMatch));
        public void RemoveAllowedClass(Type type) => _allowed.RemoveAll(t => t.Item1 == type);
        internal bool IsAllowed(Type type) => _allowed.Count == 0 || _allowed.Any(a => a.Item2 ? a.Item1 == type : a.Item1.IsAssignableFrom(type));
    }

    public class PromptNestedEntityOptions : PromptEditorOptions
    {
        public PromptNestedEntityOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
    }

    public class PromptKeywordOptions : PromptEditorOptions
    {
        public PromptKeywordOptions(string message) : base(message) { }
        public PromptKeywordOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords) { SetMessageAndKeywords(messageAndKeywords, globalKeywords); }
        public bool AllowNone { get; set; }
        public bool AllowArbitraryInput { get; set; }
    }

    public class PromptStringOptions : PromptEditorOptions
    {
        public PromptStringOptions(string message) : base(message) { }
        public bool AllowSpaces { get; set; }
        public string DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
    }

    public abstract class PromptNumericalOptions : PromptEditorOptions
    {
        protected PromptNumericalOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool AllowNegative { get; set; } = true;
        public bool AllowZero { get; set; } = true;
        public bool AllowArbitraryInput { get; set; }
        public bool UseDefaultValue { get; set; }
    }

    public class PromptDoubleOptions : PromptNumericalOptions
    {
        public PromptDoubleOptions(string message) : base(message) { }
        public PromptDoubleOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords) { SetMessageAndKeywords(messageAndKeywords, globalKeywords); }
        public double DefaultValue { get; set; }
    }

    public class PromptDistanceOptions : PromptDoubleOptions
    {
        public PromptDistanceOptions(string message) : base(message) { }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public bool UseDashedLine { get; set; }
        public bool Only2d { get; set; }
    }

    public class PromptAngleOptions : PromptDoubleOptions
    {
        public PromptAngleOptions(string message) : base(message) { }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public bool UseAngleBase { get; set; }
    }

    public class PromptIntegerOptions : PromptNumericalOptions
    {
        public PromptIntegerOptions(string message) : base(message) { }
        public PromptIntegerOptions(string messageAndKeywords, string globalKeywords, int lowerLimit, int upperLimit) : base(messageAndKeywords) { SetMessageAndKeywords(messageAndKeywords, globalKeywords); LowerLimit = lowerLimit; UpperLimit = upperLimit; }
        public int DefaultValue { get; set; }
        public int LowerLimit { get; set; } = int.MinValue;
        public int UpperLimit { get; set; } = int.MaxValue;
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public string MessageForRemoval { get; set; }
        public bool SingleOnly { get; set; }
        public bool SelectEverythingInAperture { get; set; }
        public bool SinglePickInSpace { get; set; }
        public bool AllowDuplicates { get; set; }
        public bool RejectObjectsOnLockedLayers { get; set; }
        public bool RejectObjectsFromNonCurrentSpace { get; set; }
        public bool AllowSubSelections { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public class PromptResult
    {
        protected internal PromptResult() { }
        protected internal PromptResult(PromptStatus status) { Status = status; }
        public PromptStatus Status { get; protected internal set; }
        public string StringResult { get; protected internal set; }
        public override string ToString() => $"({Status},{StringResult})";
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status) : base(status) { }
        public Point3d Value { get; internal set; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status) : base(status) { }
        public ObjectId ObjectId { get; internal set; }
        public Point3d PickedPoint { get; internal set; }
    }

    public class PromptNestedEntityResult : PromptEntityResult
    {
        internal PromptNestedEntityResult(PromptStatus status) : base(status) { }
        /// <summary>
        /// This stub always gives the identity matrix, and GetContainers is always empty; AutoCAD
        /// gives the transform from the picked entity's block to the current space, and the chain
        /// of containing block references.
        /// </summary>
        public Matrix3d Transform => Matrix3d.Identity;
        public ObjectId[] GetContainers() => new ObjectId[0];
    }

    public class PromptNumericalResult<T> : PromptResult
    {
        public T Value { get; internal set; }
    }

    public class PromptDoubleResult : PromptNumericalResult<double> { }
    public class PromptIntegerResult : PromptNumericalResult<int> { }

    public class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(status) { Value = value; }
        public SelectionSet Value { get; }
    }

    public class SelectedObject
    {
        internal SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
        /// <summary>
        /// This stub always reports PickPoint; AutoCAD reports how each object was actually
        /// selected, such as by window, crossing or fence.
        /// </summary>
        public SelectionMethod SelectionMethod => SelectionMethod.PickPoint;
    }

    public enum SelectionMethod { NonGraphical = 0, PickPoint = 1, Window = 2, Crossing = 3, Fence = 4, SubEntity = 5, Unavailable = 6 }

    public class SelectionSet : IEnumerable
    {
        private readonly List<ObjectId> _ids;
        internal SelectionSet(IEnumerable<ObjectId> ids) { _ids = ids.ToList(); }
        public int Count => _ids.Count;
        public SelectedObject this[int index] => new SelectedObject(_ids[index]);
        public ObjectId[] GetObjectIds() => _ids.ToArray();
        public IEnumerator GetEnumerator() => _ids.Select(id => new SelectedObject(id)).GetEnumerator();
        public static SelectionSet FromObjectIds(ObjectId[] ids) => new SelectionSet(ids);
    }

    /// <summary>A filter of DXF codes: 0 (type by DXF name, "*" and "," patterns), 8 (layer), 62 (colour index); the
    /// operators "&lt;OR" / "OR&gt;" group alternatives.</summary>
    public class SelectionFilter
    {
        private readonly TypedValue[] _values;
        public SelectionFilter(TypedValue[] value) { _values = value ?? new TypedValue[0]; }
        public TypedValue[] GetFilter() => _values;

        internal bool Matches(Entity e)
        {
            int i = 0;
            return MatchAll(e, ref i, null);
        }

        private bool MatchAll(Entity e, ref int i, string closing)
        {
            bool all = true;
            while (i < _values.Length)
            {
                var v = _values[i++];
                if (v.TypeCode == (int)DxfCode.Operator)
                {
                    var op = ((string)v.Value).ToUpperInvariant();
                    if (op == "<OR") { bool any = MatchAny(e, ref i); all &= any; continue; }
                    if (op == "<AND") { all &= MatchAll(e, ref i, "AND>"); continue; }
                    if (op == closing) return all;
                    // Any other operator, such as "<NOT" or "<XOR", is skipped here, and its
                    // operands are then matched as plain conditions ANDed in; AutoCAD applies
                    // those operators as written.
                    continue;
                }
                all &= MatchOne(e, v);
            }
            return all;
        }

        private bool MatchAny(Entity e, ref int i)
        {
            bool any = false;
            while (i < _values.Length)
            {
                var v = _values[i++];
                if (v.TypeCode == (int)DxfCode.Operator)
                {
                    var op = ((string)v.Value).ToUpperInvariant();
                    if (op == "OR>") return any;
                    if (op == "<AND") { any |= MatchAll(e, ref i, "AND>"); continue; }
                    continue;
                }
                any |= MatchOne(e, v);
            }
            return any;
        }

        private static bool MatchOne(Entity e, TypedValue v)
        {
            switch (v.TypeCode)
            {
                case (int)DxfCode.Start: return Wildcard(RXClass.GetClass(e.GetType()).DxfName, (string)v.Value);
                case (int)DxfCode.LayerName: return Wildcard(e.Layer, (string)v.Value);
                case (int)DxfCode.Color: return e.ColorIndex == Convert.ToInt32(v.Value);
                // Any group code other than 0, 8 and 62 passes every entity in this stub, while
                // AutoCAD filters on it.
                default: return true;
            }
        }

        /// <summary>
        /// Only "*", "?" and comma-separated alternatives are honoured, matched case-insensitively;
        /// AutoCAD's wildcard matching also supports "#", "@", "~", "[...]" and other pattern
        /// characters.
        /// </summary>
        private static bool Wildcard(string text, string pattern)
        {
            foreach (var p in pattern.Split(','))
            {
                var regex = "^" + System.Text.RegularExpressions.Regex.Escape(p.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                if (System.Text.RegularExpressions.Regex.IsMatch(text ?? string.Empty, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase)) return true;
            }
            return false;
        }
    }
}
