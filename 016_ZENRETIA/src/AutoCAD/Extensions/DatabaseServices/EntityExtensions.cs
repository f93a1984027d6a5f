using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace AutoCAD.Extensions.DatabaseServices;

public static partial class EntityExtensions
{
	/// <summary>
	/// Appends the <typeparamref name="T"/> to the given <see cref="BlockTableRecord"/> via a transaction.
	/// </summary>
	/// <typeparam name="T">
	/// The class of the DBObject.
	/// </typeparam>
	/// <param name="entity">
	/// The entity to append.
	/// </param>
	/// <param name="blockId">
	/// The <see cref="BlockTableRecord"/> the entity is appended to.
	/// </param>
	/// <returns>
	/// The <see cref="ObjectId{T}"/> that represents the DBObject that was put into the drawing.
	/// </returns>
	public static ObjectId<T> AppendTo<T>(this T entity, ObjectId<BlockTableRecord> blockId) where T : Entity
	{
		// The block table record's database supplies the transaction manager used to append
		// the entity.
		return ((ObjectId)blockId).Database.TransactionManager.PerformTransaction(ta =>
		{
			// The block table record has to be opened for write, or the append fails.
			using var cad = ta.GetObject((ObjectId)blockId, OpenMode.ForWrite) as BlockTableRecord;

			var objectId = cad.AppendEntity(entity);
			// Registering the new object with the transaction makes it commit or roll back along
			// with the append.
			ta.AddNewlyCreatedDBObject(entity, true);

			return objectId;
		})!;
	}
}
