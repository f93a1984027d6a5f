using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace RoadMarkings
{
    public partial class CreateRoadMarkings3D
    {
        private Transaction m_Act_Trans_Block;
        private BlockTableRecord _newBlockTableRecord;

        /// <summary>
        /// Turns the filled areas (hatch loops) of the 2D marking, nested blocks included, into solids of the material
        /// thickness on the 3D layer, turned like the 2D reference, in the new 3D definition.
        /// </summary>
        private void CreateSolidFromBlock(Transaction tr, BlockReference br, DialogData_RoadPictogram data)
        {
            Matrix3d transform = Matrix3d.Rotation(data.PositionierungswinkelRadian, Vector3d.ZAxis, Point3d.Origin) * br.BlockTransform;
            AddSolids(tr, (BlockTableRecord)tr.GetObject(br.BlockTableRecord, OpenMode.ForRead), transform, data.Materialdicke);
        }

        private void AddSolids(Transaction tr, BlockTableRecord btr, Matrix3d transform, double dicke)
        {
            foreach (ObjectId id in btr)
            {
                DBObject obj = tr.GetObject(id, OpenMode.ForRead);
                if (obj is BlockReference nested)
                {
                    AddSolids(tr, (BlockTableRecord)tr.GetObject(nested.BlockTableRecord, OpenMode.ForRead), transform * nested.BlockTransform, dicke);
                }
                else if (obj is Hatch hatch)
                {
                    for (int i = 0; i < hatch.NumberOfLoops; i++)
                    {
                        HatchLoop loop = hatch.GetLoopAt(i);
                        if (!loop.IsPolyline) continue;
                        using (Polyline outline = new Polyline())
                        {
                            foreach (BulgeVertex v in loop.Polyline)
                                outline.AddVertexAt(outline.NumberOfVertices, v.Vertex, v.Bulge, 0, 0);
                            outline.Closed = true;
                            outline.Elevation = hatch.Elevation;
                            outline.TransformBy(transform);
                            using (DBObjectCollection regions = Region.CreateFromCurves(new DBObjectCollection { outline }))
                            {
                                if (regions.Count == 0) continue;
                                var solid = new Solid3d();
                                solid.Extrude((Region)regions[0], dicke, 0);
                                solid.Layer = dialog_data.Layer3D;
                                _newBlockTableRecord.AppendEntity(solid);
                                tr.AddNewlyCreatedDBObject(solid, true);
                            }
                        }
                    }
                }
            }
        }
    }
}
