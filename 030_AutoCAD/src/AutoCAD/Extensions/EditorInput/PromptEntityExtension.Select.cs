using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD.Extensions.EditorInput
{
	using DatabaseServices;

	public static partial class PromptEntityExtension
	{
		/// <summary>
		/// Prompts for an entity of the allowed types (T itself when none are given). Pressing Enter with
		/// no pick asks selectFromList instead; a null id from it, or any other outcome, gives Cancel.
		/// </summary>
		public static PromptEntityIdResult<T> GetEntityId<T>(this Editor ed, string message, Func<ObjectId<T>> selectFromList, params Type[] allowedTypes)
			where T : DBObject
		{
			PromptEntityOptions peo = new PromptEntityOptions(message);
			peo.SetRejectMessage(message);
			foreach (var type in allowedTypes.Length == 0 ? new[] { typeof(T) } : allowedTypes)
			{
				peo.AddAllowedClass(type, false);
			}
			peo.AllowNone = selectFromList != null;

			PromptEntityResult pres = ed.GetEntity(peo);
			if (pres.Status == PromptStatus.OK)
			{
				return new PromptEntityIdResult<T>(PromptStatus.OK, pres.StringResult, (ObjectId<T>)pres.ObjectId, pres.PickedPoint);
			}

			ObjectId<T> selected = pres.Status == PromptStatus.None && selectFromList != null ? selectFromList() : ObjectId<T>.Null;
			return selected.IsNull
				? new PromptEntityIdResult<T>(PromptStatus.Cancel, "", ObjectId<T>.Null, Point3d.Origin)
				: new PromptEntityIdResult<T>(PromptStatus.OK, "", selected, Point3d.Origin);
		}
	}
}
