using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using System;
using Autodesk.AutoCAD.ApplicationServices;

namespace AutoCAD.Extensions.EditorInput;

/// <summary>
/// Extension methods function as readble object to the Autodesk.AutoCAD.EditorInput.Editor class.
/// </summary>
public static partial class PromptEntityExtension
{
	/// <summary>
	/// Queries the user to pick a DBObject (that is intended to be a <typeparamref name="T"/>)
	/// followed by an optional prompt that queries the user to pick a point on the queried DBObject.
	/// </summary>
	/// <param name="editor">
	/// A reference to the opened drawing in AutoCAD.
	/// </param> 
	/// <param name="message" >
	/// The message to display as the prompt.
	/// </param>
	/// <typeparam name="T">
	/// The type of the <see cref="DBObject"/>.
	/// </typeparam> 
	/// <returns>
	/// A <see cref="PromptEntityIdResult{T}"/> that wraps an <see cref="ObjectId{T}"/> that
	/// wraps an existing <typeparamref name="T"/> that the user has clicked on.
	/// </returns>
	/// <remarks>
	/// <paramref name="editor"/> can not have overload issues because it is based on <see cref="Editor.GetEntity(PromptEntityOptions)"/>.
	/// </remarks>
	public static PromptEntityIdResult<T> Get<T>(this Editor editor, string message = "\nSpecify objects: ")
		where T : DBObject
	{
		// Both arguments are checked before the prompt appears, so a bad call never shows anything
		// to the user.
		if (editor is null)
			throw new ArgumentNullException(nameof(editor));

		if (message is null)
			throw new ArgumentNullException(nameof(message));

		// AllowNone lets the user confirm with Enter without picking, which returns a status of
		// None rather than a cancel.
		var peo = new PromptEntityOptions(message)
		{
			AllowNone = true,
		};

		// GetEntity blocks until the user picks, presses Enter or cancels.
		var per = editor.GetEntity(peo);

		// The id is cast to the typed wrapper even when nothing was picked or the pick is some
		// other type, so callers must check the status before using PickedEntity.
		return new(per.Status, per.StringResult, (ObjectId<T>)per.ObjectId, per.PickedPoint);
	}
}

/// <summary>
/// Prompt result which contains a specific <see cref="ObjectId{T}"/> and <see cref="PickedPoint"/>.
/// </summary>
public class PromptEntityIdResult<T> : PromptResult
	where T : DBObject
{
	/// <summary>
	/// The specific <see cref="ObjectId{T}"/>.
	/// </summary>
	public ObjectId<T> PickedEntity { get; }

	/// <summary>
	/// The picked <see cref="Point3d"/>.
	/// </summary>
	public Point3d PickedPoint { get; }

	/// <summary>
	/// Creates a new <see cref="PromptEntityIdResult{T}"/>.
	/// </summary>
	/// <param name="status">
	/// The status of the associated prompt operation.
	/// </param>
	/// <param name="stringResult">
	/// The string result of the associated prompt operation.
	/// </param>
	/// <param name="pickedEntity">
	/// The specific <see cref="ObjectId{T}"/>.
	/// </param>
	/// <param name="pickedPoint">
	/// The picked <see cref="Point3d"/>.
	/// </param>
	public PromptEntityIdResult(PromptStatus status, string stringResult, ObjectId<T> pickedEntity, Point3d pickedPoint)
		: base(status, stringResult)
	{
		PickedEntity = pickedEntity;
		PickedPoint = pickedPoint;
	}
}
