using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;

namespace AutoCAD.Extensions.EditorInput
{
	using Geometry;

	public static class EditorExtensions
	{
		/// <summary>
		/// Zooms the editor view so that the given entities are covered.
		/// </summary>
		/// <param name="entities">The object to zoom to.</param>
		/// <returns>The extents covered</returns>
		public static Extents3d ZoomTo(this Editor editor, params ObjectId[] entities)
		{
			// A null array returns the empty extents, and the view is left unchanged.
			if (entities == null) return new Extents3d();

			Extents3d ext = entities.GetExtents();

			// Empty extents mean no entity contributed, so the view is not changed.
			if (!ext.IsEqualTo(new Extents3d()))
			{
				// Example: min (0,0) and max (10,4) give a view centred at (5,2), 10 wide and 4
				// high.
				Vector3d dif = ext.MaxPoint - ext.MinPoint;

				using (ViewTableRecord vtr = new ViewTableRecord
				{
					CenterPoint = new Point3d[] { ext.MinPoint, ext.MaxPoint }.Centroid().To2d(),
					Width = Math.Abs(dif.X),
					Height = Math.Abs(dif.Y)
				})
				{
					editor.SetCurrentView(vtr);
				}
			}

			return ext;
		}
	}
}
