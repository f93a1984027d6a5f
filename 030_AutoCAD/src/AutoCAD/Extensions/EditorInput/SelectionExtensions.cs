using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.EditorInput
{
    public static class SelectionExtensions
    {
        /// <summary>
        /// Lets the user select objects and keeps those of type T; none when the selection is cancelled or empty.
        /// </summary>
        public static IEnumerable<ObjectId<T>> GetSelectionIds<T>(this Editor editor, string message) where T : Entity
        {
            PromptSelectionResult result = editor.GetSelection(new PromptSelectionOptions { MessageForAdding = message });
            if (result.Status != PromptStatus.OK)
                return Enumerable.Empty<ObjectId<T>>();
            RXClass rxClass = RXObject.GetClass(typeof(T));
            return result.Value.GetObjectIds().Where(id => id.ObjectClass.IsDerivedFrom(rxClass)).Select(id => new ObjectId<T>(id)).ToList();
        }
    }
}
