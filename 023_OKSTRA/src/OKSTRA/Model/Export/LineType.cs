/*
 * Kinds of entity an ExportableLine can hold; Line is zero.
 */
namespace OKSTRA.Model.Export
{
    public enum LineType
    {
        Line,
		Polyline3d,
		Polyline2d,
		Polyline,
        FeatureLine,
        Arc,
        Circle,
        Spline
    }
}
