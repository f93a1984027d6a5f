/*
 * Kinds of export data; Point, the zero member, is the default.
 */
namespace OKSTRA.Model.OklabiHelper;

public enum FachDataType
{
	Point,
	Line,
	Hatch,
	Text
}
