// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Runtime): command and extension attributes,
// the runtime class tree (RXClass / RXObject) and AutoCAD's exception. Plain behaviour for the host example.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Runtime
{
    [Flags]
    public enum CommandFlags { Modal = 0, Transparent = 1, UsePickSet = 2, Redraw = 4, NoPaperSpace = 64, NoOem = 256, Undefined = 512, InProgress = 1024, Defun = 2048, NoNewStack = 65536, NoInternalLock = 131072, DocReadLock = 524288, DocExclusiveLock = 1048576, Session = 2097152, Interruptible = 4194304, NoHistory = 8388608, NoUndoMarker = 16777216, NoBlockEditor = 33554432, ActionMacro = 8 }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public CommandMethodAttribute(string globalName, CommandFlags flags) : this(globalName) { Flags = flags; }
        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags) : this(globalName, flags) { GroupName = groupName; }
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags) : this(groupName, globalName, flags) { LocalizedNameId = localizedNameId; }
        public string GlobalName { get; }
        public string GroupName { get; }
        public string LocalizedNameId { get; }
        public CommandFlags Flags { get; }
        public string HelpTopic { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class LispFunctionAttribute : Attribute
    {
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    public enum ErrorStatus { OK = 0, NotApplicable = 3, InvalidInput = 5, InvalidIndex = 8, KeyNotFound = 12, NullObjectId = 48, WasErased = 83, NotOpenForWrite = 84, OnLockedLayer = 74, DuplicateKey = 86, NotInDatabase = 59, NullHandle = 58, InvalidKey = 89, GeneralModelingFailure = 139, NotImplementedYet = 11, WrongObjectType = 20, UserBreak = 114, FileNotFound = 209, DwgNeedsRecovery = 210, BadDxfSequence = 230, OutOfRange = 300, DuplicateRecordName = 307, InvalidLayer = 309, BlockNotFound = 330, FileAccessErr = 199, WrongDatabase = 137, UndefinedLinetype = 167, Coincide = 161, Unknown = 999 }

    public class Exception : System.Exception
    {
        public Exception() : base("eUnknown") { ErrorStatus = ErrorStatus.Unknown; }
        public Exception(ErrorStatus status) : base("e" + status) { ErrorStatus = status; }
        public Exception(ErrorStatus status, string message) : base(message) { ErrorStatus = status; }
        public ErrorStatus ErrorStatus { get; }
    }

    public class DisposableWrapper : IDisposable
    {
        [NonSerialized] private bool _isDisposed;
        public bool IsDisposed => _isDisposed;
        /// <summary>
        /// Always true here, and the setter is ignored.
        /// </summary>
        public bool AutoDelete { get => true; set { } }
        public IntPtr UnmanagedObject => IntPtr.Zero;
        /// <summary>
        /// Only a flag is set here; no native object is released, unlike AutoCAD's wrapper.
        /// </summary>
        public virtual void Dispose() { _isDisposed = true; }
    }

    public class RXObject : DisposableWrapper
    {
        public static RXClass GetClass(Type type) => RXClass.GetClass(type);
        public virtual RXClass GetRXClass() => RXClass.GetClass(GetType());
    }

    /// <summary>The runtime class of a managed type; DxfName follows AutoCAD's names for the common entities.</summary>
    public class RXClass : RXObject
    {
        private static readonly Dictionary<Type, RXClass> classes = new Dictionary<Type, RXClass>();
        private static readonly Dictionary<string, string> dxfNames = new Dictionary<string, string>
        {
            ["Polyline"] = "LWPOLYLINE", ["BlockReference"] = "INSERT", ["DBText"] = "TEXT", ["DBPoint"] = "POINT",
            ["Polyline3d"] = "POLYLINE", ["Polyline2d"] = "POLYLINE", ["Table"] = "ACAD_TABLE", ["Xrecord"] = "XRECORD",
            ["DBDictionary"] = "DICTIONARY", ["AttributeReference"] = "ATTRIB", ["AttributeDefinition"] = "ATTDEF",
        };

        private RXClass(Type type) { Type = type; }

        public Type Type { get; }
        /// <summary>
        /// The name is built from the managed type name, so it can differ from AutoCAD's. DBText
        /// gives AcDbDBText here, where AutoCAD reports AcDbText.
        /// </summary>
        public string Name => (Type.Namespace != null && Type.Namespace.StartsWith("Autodesk.Civil") ? "AeccDb" : "AcDb") + Type.Name;
        public string DxfName
        {
            get
            {
                if (Type.Namespace != null && Type.Namespace.StartsWith("Autodesk.Civil")) return "AECC_" + System.Text.RegularExpressions.Regex.Replace(Type.Name, "(?<=[a-z])(?=[A-Z])", "_").ToUpperInvariant();
                return dxfNames.TryGetValue(Type.Name, out var n) ? n : Type.Name.ToUpperInvariant();
            }
        }
        public string AppName => "ObjectDBX Classes";
        public RXClass MyParent => Type.BaseType == null || Type.BaseType == typeof(RXObject) ? null : GetClass(Type.BaseType);

        public static RXClass GetClass(Type type)
        {
            lock (classes)
            {
                if (!classes.TryGetValue(type, out var c)) classes[type] = c = new RXClass(type);
                return c;
            }
        }

        public bool IsDerivedFrom(RXClass other) => other != null && other.Type.IsAssignableFrom(Type);
        public override string ToString() => Name;
    }
}
