using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using System.Linq;

namespace AutoCAD.Extensions.DatabaseServices;

/// <summary>
/// Class contains extension methods for both CAD/CiviCAD <see cref="Database"/>.
/// </summary>
public static partial class DatabaseExtensions
{
	/// <summary>
	/// Gets a memory-safe thread-safe readonly collection of all existing <typeparamref name="T"/>, called <see cref="ObjectId{T}"/>,
	/// inside this <see cref="Database"/> that are assignable from <typeparamref name="T"/>.
	/// </summary>
	/// <param name="database">
	/// The <see cref="Database"/>.
	/// </param>
	/// <typeparam name="T">
	/// The type of the <see cref="ObjectId{T}"/>.
	/// </typeparam> 
	/// <returns>
	/// A memory-safe thread-safe readonly collection of all existing <typeparamref name="T"/> in the given database. 
	/// </returns> 
	public static IEnumerable<ObjectId<T>> GetObjectIds<T>(this Database database)
		where T : Entity
		=> from ObjectId id in database.GetObjectIds()
		   where id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(T)))
		   select new ObjectId<T>(id);
}
