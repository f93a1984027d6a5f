/*
 * Asks the user to pick an entity of type T, or of the given types, and returns its typed id. If
 * the user presses Enter and getObjectIds is given, a list of candidates opens instead.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;

namespace AutoCAD.Extensions.EditorInput
{
	using DatabaseServices;
	using UI;

	public static class PromptEntityExtension
	{
		public static PromptEntityIdResult<T> GetEntityId<T>(
			this Editor ed,
			string message,
			Func<IEnumerable<ObjectId<T>>> getObjectIds,
			string displayMemberPath,
			params Type[] allowedTypes)
			where T : DBObject
		{
			PromptEntityOptions peo = new PromptEntityOptions(message);
			peo.SetRejectMessage(message);
			// With no types passed, T and its subclasses are the allowed classes.
			if (allowedTypes.Length == 0)
			{
				peo.AddAllowedClass(typeof(T), false);
			}
			else
			{
				foreach (var type in allowedTypes)
				{
					peo.AddAllowedClass(type, false);
				}
			}
			peo.AllowNone = true;
			PromptEntityResult pres = ed.GetEntity(peo);
			switch (pres.Status)
			{
				case PromptStatus.OK:
					return new PromptEntityIdResult<T>(PromptStatus.OK, pres.StringResult, (ObjectId<T>)pres.ObjectId, pres.PickedPoint);
				case PromptStatus.None when getObjectIds != null:
					GenericListWindow<T> selDia = new GenericListWindow<T>(getObjectIds(), displayMemberPath);
					if (Application.ShowModalWindow(selDia) == true)
					{
						// A choice from the list reports an empty string and Point3d.Origin, since
						// nothing was picked on screen.
						return new PromptEntityIdResult<T>(PromptStatus.OK, "", selDia.SelectedItem, Point3d.Origin);
					}
					break;
			}
			// Every other outcome becomes Cancel with a null id. This includes Enter without a
			// callback and a list closed with no choice.
			return new PromptEntityIdResult<T>(PromptStatus.Cancel, "", ObjectId<T>.Null, Point3d.Origin);
		}
	}
}
