// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices.Alignment): the alignment's path as a plain curve.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class Alignment
    {
        /// <summary>A polyline along the alignment's tangents and arcs (not in the drawing).</summary>
        public Curve BaseCurve
        {
            get
            {
                var polyline = new Polyline();
                for (int i = 0; i < _vertices.Count; i++)
                    polyline.AddVertexAt(i, _vertices[i], i < _bulges.Count ? _bulges[i] : 0, 0, 0);
                return polyline;
            }
        }
    }
}
