/*
 * Prompt result that also carries the chosen entity as a typed id and the point where it was
 * picked; choices made from the list in GetEntityId report Point3d.Origin.
 */
using Autodesk.AutoCAD.EditorInput;
using ADD = Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.EditorInput
{
	using DatabaseServices;
	public class PromptEntityIdResult<T> : PromptResult
		where T : ADD.DBObject
	{
		public ObjectId<T> PickedEntity { get; }
		public Autodesk.AutoCAD.Geometry.Point3d PickedPoint { get; }

		public PromptEntityIdResult(PromptStatus status, string stringResult, ObjectId<T> pickedEntity, Autodesk.AutoCAD.Geometry.Point3d pickedPoint)
			:base(status, stringResult)
		{
			PickedEntity = pickedEntity;
			PickedPoint = pickedPoint;
		}
	}
}
