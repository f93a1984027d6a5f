namespace OKSTRA.Model.CivilHelper;

/// <summary>
/// Enumeration type to indicate the type of an alignment entity according to the OKSTRA data model.
/// </summary>
public enum OkstraAlignmentEntityType
{
	/// <summary>
	/// Line element (a straight line segment).
	/// Corresponds to <seealso cref="Autodesk.Civil.AlignmentEntityType.Line"/>
	/// </summary>
	Gerade = 1,
	/// <summary>
	/// Circular arc element (a curved section with constant radius).
	/// Corresponds to <seealso cref="Autodesk.Civil.AlignmentEntityType.Arc"/>
	/// </summary>
	Kreisbogen = 2,
	/// <summary>
	/// Spiral or transition curve element (a section where the radius changes linearly).
	/// Corresponds to <seealso cref="Autodesk.Civil.AlignmentEntityType.Spiral"/>
	/// </summary>
	Klothoide = 12
}
