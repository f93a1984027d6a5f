// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.ApplicationServices): the application, its documents and
// system variables. The host example opens the drawing into the active document; dialogs are not shown here.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string globalCommandName) { GlobalCommandName = globalCommandName; }
        public string GlobalCommandName { get; }
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public static class Application
    {
        private static readonly Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["DWGPREFIX"] = "", ["DWGNAME"] = "Drawing1.dwg", ["LUNITS"] = (short)2, ["LUPREC"] = (short)3, ["INSUNITS"] = (short)6,
            ["CLAYER"] = "0", ["OSMODE"] = (short)0, ["CMDECHO"] = (short)1, ["FILEDIA"] = (short)1, ["PDMODE"] = (short)0,
            ["COLORTHEME"] = (short)1, ["LOCALE"] = "DEU", ["PROGRAM"] = "acad", ["ACADVER"] = "25.0s", ["DIMZIN"] = (short)0, ["CANNOSCALEVALUE"] = 1.0,
        };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static DocumentWindowCollection MainWindow { get; } = new DocumentWindowCollection();
        public static Version Version { get; } = new Version(25, 0);
        /// <summary>
        /// Always true in this stub. In AutoCAD it is false while a command is active.
        /// </summary>
        public static bool IsQuiescent => true;

        public static event EventHandler Idle;
        public static event EventHandler QuitWillStart;
        public static event SystemVariableChangedEventHandler SystemVariableChanged;

        /// <summary>
        /// An unknown name gives null in this stub, unlike AutoCAD, which throws an exception for a
        /// system variable it does not know.
        /// </summary>
        public static object GetSystemVariable(string name) => variables.TryGetValue(name, out var v) ? v : null;

        public static void SetSystemVariable(string name, object value)
        {
            // Any name and any value type is stored here, with no check. AutoCAD rejects unknown
            // names and values of the wrong type or range. SystemVariableChanged is raised even
            // when the value is the same as before.
            variables[name] = value;
            SystemVariableChanged?.Invoke(null, new SystemVariableChangedEventArgs(name, true));
        }

        /// <summary>Raised by the host example after it has loaded the plug-ins, as AutoCAD does when it becomes idle.</summary>
        public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);
        public static void RaiseQuitWillStart() => QuitWillStart?.Invoke(null, EventArgs.Empty);

        /// <summary>WPF does not run here: a modal window is not shown and counts as cancelled.</summary>
        public static bool? ShowModalWindow(System.Windows.Window window) => ShowModalWindow(IntPtr.Zero, window);
        public static bool? ShowModalWindow(IntPtr owner, System.Windows.Window window)
        {
            DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n[dialog " + window.GetType().Name + " is not shown by the host stand-in]\n");
            return false;
        }

        public static bool? ShowModalWindow(System.Windows.Window window, bool persistSizeAndPosition) => ShowModalWindow(window);
        /// <summary>
        /// The window is never shown in this stub, unlike AutoCAD, which displays it modeless.
        /// </summary>
        public static void ShowModelessWindow(System.Windows.Window window) { }

        /// <summary>Windows Forms dialogs run under Mono.</summary>
        public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.Form form) => form.ShowDialog();
        public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form form) => form.ShowDialog(owner);
        public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form form, bool persist) => form.ShowDialog(owner);
        public static void ShowModelessDialog(System.Windows.Forms.Form form) => form.Show();

        public static void ShowAlertDialog(string message) => Console.WriteLine("[alert] " + message);
        public static void UpdateScreen() { }
    }

    public delegate void SystemVariableChangedEventHandler(object sender, SystemVariableChangedEventArgs e);

    public class SystemVariableChangedEventArgs : EventArgs
    {
        public SystemVariableChangedEventArgs(string name, bool changed) { Name = name; Changed = changed; }
        public string Name { get; }
        public bool Changed { get; }
    }

    public class DocumentWindowCollection
    {
        public IntPtr Handle => IntPtr.Zero;
        public string Text { get; set; } = "AutoCAD";
    }

    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> _documents = new List<Document>();
        private Document _active;

        public Document MdiActiveDocument { get => _active; set { if (_active != null && _active != value) DocumentToBeDeactivated?.Invoke(this, new DocumentCollectionEventArgs(_active)); _active = value; DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(value)); } }
        public Document CurrentDocument => _active;
        public int Count => _documents.Count;
        public bool IsApplicationContext => false;
        public bool DocumentActivationEnabled { get; set; } = true;

        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;
        public event DocumentCollectionEventHandler DocumentBecameCurrent;
        public event DocumentCollectionEventHandler DocumentToBeDeactivated;

        /// <summary>Opens a drawing file (the stand-in's text format) as a new document and makes it active.</summary>
        public Document Open(string fileName) => Open(fileName, false);

        /// <summary>
        /// forReadOnly is not passed on in this stub, and the opened document's IsReadOnly stays
        /// false. AutoCAD reports a drawing opened read-only as read-only.
        /// </summary>
        public Document Open(string fileName, bool forReadOnly) => Open(fileName, forReadOnly, null);

        public Document Open(string fileName, bool forReadOnly, string password)
        {
            var db = new Database(false, false);
            db.ReadDwgFile(fileName, System.IO.FileShare.Read, true, password);
            return AddDocument(db);
        }

        /// <summary>
        /// The template file name is ignored here, so the new drawing is always a blank default
        /// database. AutoCAD builds the new document from the template.
        /// </summary>
        public Document Add(string templateFileName) => AddDocument(new Database(true, false));

        public Document AddDocument(Database db)
        {
            var doc = new Document(db);
            _documents.Add(doc);
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(doc));
            MdiActiveDocument = doc;
            DocumentBecameCurrent?.Invoke(this, new DocumentCollectionEventArgs(doc));
            return doc;
        }

        public void Close(Document doc)
        {
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(doc));
            _documents.Remove(doc);
            if (_active == doc) _active = _documents.Count > 0 ? _documents[_documents.Count - 1] : null;
        }

        public Document GetDocument(Database db) => _documents.Find(d => d.Database == db);
        public IEnumerator GetEnumerator() => _documents.ToList().GetEnumerator();
        /// <summary>
        /// The callback runs at once on the caller's context in this stub. AutoCAD runs it in the
        /// application context.
        /// </summary>
        public void ExecuteInApplicationContext(Action<object> callback, object data) => callback(data);
    }

    internal static class ListExtensions
    {
        internal static List<T> ToList<T>(this List<T> list) => new List<T>(list);
    }

    /// <summary>Holds its document locked until disposed.</summary>
    public sealed class DocumentLock : IDisposable
    {
        private Document _document;
        internal DocumentLock(Document document) { _document = document; document.Locks++; }
        public void Dispose() { if (_document != null) _document.Locks--; _document = null; }
    }

    public enum DocumentLockMode { NotLocked = 0, Read = 1, ProtectedAutoWrite = 2, AutoWrite = 4, ExclusiveWrite = 8, Write = 4, ForceWrite = 16 }

    public class Document
    {
        internal Document(Database database)
        {
            Database = database;
            Editor = new Editor(this);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public string Name => string.IsNullOrEmpty(Database.Filename) ? "Drawing1.dwg" : Database.Filename;
        public bool IsReadOnly => false;
        public bool IsNamedDrawing => !string.IsNullOrEmpty(Database.Filename);
        /// <summary>No view is rendered here: a blank image of the size.</summary>
        public System.Drawing.Bitmap CapturePreviewImage(uint width, uint height) => new System.Drawing.Bitmap((int)Math.Max(1, width), (int)Math.Max(1, height));
        public bool IsActive => Application.DocumentManager.MdiActiveDocument == this;
        public Hashtable UserData { get; } = new Hashtable();
        public Autodesk.AutoCAD.DatabaseServices.TransactionManager TransactionManager => Database.TransactionManager;
        public string CommandInProgress { get; internal set; } = string.Empty;

        public event CommandEventHandler CommandWillStart;
        public event CommandEventHandler CommandEnded;
        public event CommandEventHandler CommandCancelled;
        public event CommandEventHandler CommandFailed;
        public event EventHandler BeginDocumentClose;
        public event EventHandler ImpliedSelectionChanged;

        public DocumentLock LockDocument() => new DocumentLock(this);
        /// <summary>
        /// The lock mode and command names are ignored in this stub. LockMode() then reports Write
        /// for any held lock, even one asked for as Read.
        /// </summary>
        public DocumentLock LockDocument(DocumentLockMode lockMode, string globalCommandName, string localCommandName, bool promptIfFails) => new DocumentLock(this);
        internal int Locks { get; set; }
        public DocumentLockMode LockMode() => Locks > 0 ? DocumentLockMode.Write : DocumentLockMode.NotLocked;

        /// <summary>Queues a command line for the host example, which runs it after the current command.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            Editor.WriteMessage("\n[SendStringToExecute] " + command.Trim() + "\n");
            PendingCommands.Enqueue(command);
        }

        public Queue<string> PendingCommands { get; } = new Queue<string>();

        /// <summary>Raised by the host example around each command it runs.</summary>
        public void RaiseCommandWillStart(string name) { CommandInProgress = name; CommandWillStart?.Invoke(this, new CommandEventArgs(name)); }
        public void RaiseCommandEnded(string name) { CommandEnded?.Invoke(this, new CommandEventArgs(name)); CommandInProgress = string.Empty; }
        public void RaiseCommandCancelled(string name) { CommandCancelled?.Invoke(this, new CommandEventArgs(name)); CommandInProgress = string.Empty; }

        public void CloseAndDiscard() => Application.DocumentManager.Close(this);
        public void CloseAndSave(string fileName) { Database.SaveAs(fileName, DwgVersion.Current); Application.DocumentManager.Close(this); }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class DocumentExtension
    {
        /// <summary>The document's COM automation object (late-bound); the stand-in's offers SendCommand.</summary>
        public static object GetAcadDocument(this Document doc) => new AcadDocument(doc);
    }

    /// <summary>Stand-in for the COM AcadDocument: SendCommand queues the command like SendStringToExecute.</summary>
    public class AcadDocument
    {
        private readonly Document _document;
        internal AcadDocument(Document document) { _document = document; }
        public void SendCommand(string command) => _document.SendStringToExecute(command, true, false, true);
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static Autodesk.AutoCAD.ApplicationServices.DocumentCollection DocumentManager => Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
        public static object GetSystemVariable(string name) => Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable(name, value);
        public static void ShowAlertDialog(string message) => Autodesk.AutoCAD.ApplicationServices.Application.ShowAlertDialog(message);
        public static bool? ShowModalWindow(System.Windows.Window window) => Autodesk.AutoCAD.ApplicationServices.Application.ShowModalWindow(window);
    }
}
