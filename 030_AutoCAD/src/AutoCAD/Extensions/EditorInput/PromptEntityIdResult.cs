using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.EditorInput
{
    /// <summary>
    /// Since we cannot inherit from PromptEntityResult to add an ObjectId<T> property,
    /// we created a convenience class for that purpose.
    /// </summary>
    public class PromptEntityIdResult<T> : PromptResult
        where T: DBObject
    {
        /// <summary>
        /// Null when the pick gave no entity, for example when the status is not OK.
        /// </summary>
        public ObjectId<T> PickedEntity { get; }
        public Point3d PickedPoint { get; }

        /// <summary>
        /// Status and string go to PromptResult; the typed id and the point are kept alongside
        /// them.
        /// </summary>
        public PromptEntityIdResult( PromptStatus status, string stringResult, ObjectId<T> pickedEntity, Point3d pickedPoint )
            : base( status, stringResult )
        {
            PickedEntity = pickedEntity;
            PickedPoint = pickedPoint;
        }
    }
}
