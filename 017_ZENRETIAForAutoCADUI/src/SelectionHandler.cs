using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ZENRETIA.ForAutoCAD.UI
{
    /// <summary>
    /// Reports the objects the user has selected (pick-first selection) in the active drawing.
    /// </summary>
    public class SelectionHandler
    {
        public static SelectionHandler Instance { get; } = new SelectionHandler();

        private Document _document;

        private SelectionHandler()
        {
            Application.DocumentManager.DocumentActivated += (sender, e) => Watch(e.Document);
            Watch(Application.DocumentManager.MdiActiveDocument);
        }

        /// <summary>
        /// Raised with the ids of the new selection (empty when nothing is selected).
        /// </summary>
        public event EventHandler<ObjectId[]> SelectionChanged;

        private void Watch(Document document)
        {
            if (_document != null)
                _document.ImpliedSelectionChanged -= ImpliedSelectionChanged;
            _document = document;
            if (_document != null)
                _document.ImpliedSelectionChanged += ImpliedSelectionChanged;
        }

        private void ImpliedSelectionChanged(object sender, EventArgs e)
        {
            var result = _document.Editor.SelectImplied();
            SelectionChanged?.Invoke(this, result.Status == PromptStatus.OK ? result.Value.GetObjectIds() : new ObjectId[0]);
        }
    }
}
