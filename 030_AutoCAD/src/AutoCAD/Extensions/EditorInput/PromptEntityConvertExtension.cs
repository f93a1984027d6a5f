using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI;

namespace AutoCAD.Extensions.EditorInput
{
    public static class PromptEntityConvertExtension
    {
        /// <summary>
        /// Prompts for any entity and turns the pick into the wanted id (e.g. a part into its
        /// network); Enter opens the list from getObjectIds. A pick that gives a null id, or any
        /// other outcome, returns Cancel with a null id.
        /// </summary>
        public static PromptEntityIdResult<T> GetEntityId<T>(this Editor ed, string message, Func<IEnumerable<ObjectId<T>>> getObjectIds, Func<Transaction, PromptEntityResult, ObjectId<T>> getIdFromPick)
            where T : DBObject
        {
            PromptEntityOptions peo = new PromptEntityOptions(message) { AllowNone = true };
            PromptEntityResult pres = ed.GetEntity(peo);
            if (pres.Status == PromptStatus.OK)
            {
                ObjectId<T> id = TransactionHelper.Wrap(pres.ObjectId.Database, ta => getIdFromPick(ta, pres));
                if (!id.IsNull)
                {
                    return new PromptEntityIdResult<T>(PromptStatus.OK, pres.StringResult, id, pres.PickedPoint);
                }
            }
            else if (pres.Status == PromptStatus.None && getObjectIds != null)
            {
                GenericListWindow<T> selDia = new GenericListWindow<T>(getObjectIds(), "Name");
                if (Application.ShowModalWindow(selDia) == true)
                {
                    return new PromptEntityIdResult<T>(PromptStatus.OK, "", selDia.SelectedItem, Point3d.Origin);
                }
            }
            return new PromptEntityIdResult<T>(PromptStatus.Cancel, "", ObjectId<T>.Null, Point3d.Origin);
        }
    }
}
