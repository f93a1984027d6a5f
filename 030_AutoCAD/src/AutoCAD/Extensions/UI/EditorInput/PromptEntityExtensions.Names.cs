using System;
using System.Collections.Generic;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace AutoCAD.Extensions.UI.EditorInput
{
    public static partial class PromptEntityExtensions
    {
        /// <summary>
        /// The pick-or-list prompt with the list showing the objects' names (the Civil library's pickers call it so).
        /// </summary>
        public static PromptEntityIdResult<T> GetEntityId<T>(this Editor ed, string message, Func<IEnumerable<ObjectId<T>>> getObjectIds) where T : DBObject
            => ed.GetEntityId(message, getObjectIds, "Name");
    }
}
