using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Geometry;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
	public static class PolyineExtension
	{
		/// <summary>
		/// Tests in plan view only, because Z is dropped. The result uses the global point
		/// tolerance.
		/// </summary>
		public static bool IsPointInside(this Polyline pline, Point3d point)
		{


			// get the coordinates of the point
			point = point.To2d().To3d();
			// use a small tolerance for the operation
			var tol = Tolerance.Global.EqualPoint;

			// use an MPolygon to test the point location
			using (var mpoly = new MPolygon())
			{

				// append the polyline data as a loop in the mpolygon
				mpoly.AppendLoopFromBoundary(pline, true, tol);

				// the point is inside if it is only on one (inner) loop
				return mpoly.IsPointInsideMPolygon(point, tol).Count == 1;
			}
		}

	}

}
