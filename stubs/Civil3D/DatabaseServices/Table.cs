// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices.Table): a Civil table kept with its cells.
// Position is the top-left corner; rows go down, columns right. Cells holds the texts row by row, Fills the optional
// fill colour of each cell ("r,g,b" or an ACI number, null for none). Exploding gives one block reference whose
// entities are the cell texts (MText in the middle of the cell) and fills (a solid Hatch over the cell).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public class Table : Entity
    {
        private Point3d _position;
        private List<List<string>> _cells = new List<List<string>>();
        private List<List<string>> _fills = new List<List<string>>();
        private List<double> _rowHeights = new List<double>();
        private List<double> _columnWidths = new List<double>();

        public Point3d Position => _position;
        public int Rows => _cells.Count;
        public int Columns => _cells.Count == 0 ? 0 : _cells.Max(r => r.Count);

        private double RowHeight(int row) => row < _rowHeights.Count ? _rowHeights[row] : 8;
        private double ColumnWidth(int column) => column < _columnWidths.Count ? _columnWidths[column] : 30;

        private static Color ParseColor(string text)
        {
            var parts = text.Split(',').Select(p => byte.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
            return parts.Length == 3 ? Color.FromRgb(parts[0], parts[1], parts[2]) : Color.FromColorIndex(ColorMethod.ByAci, parts[0]);
        }

        public override void Explode(DBObjectCollection entitySet)
        {
            var entities = new List<Autodesk.AutoCAD.DatabaseServices.Entity>();
            double top = 0;
            for (int r = 0; r < Rows; r++)
            {
                double left = 0, h = RowHeight(r);
                for (int c = 0; c < Columns; c++)
                {
                    double w = ColumnWidth(c);
                    string fill = r < _fills.Count && c < _fills[r].Count ? _fills[r][c] : null;
                    if (!string.IsNullOrEmpty(fill))
                    {
                        var hatch = new Hatch { Color = ParseColor(fill) };
                        hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                        var loop = new HatchLoop(HatchLoopTypes.Polyline | HatchLoopTypes.External);
                        foreach (var p in new[] { new Point2d(left, top - h), new Point2d(left + w, top - h), new Point2d(left + w, top), new Point2d(left, top) })
                            loop.Polyline.Add(new BulgeVertex(p, 0));
                        hatch.AppendLoop(loop);
                        entities.Add(hatch);
                    }
                    string text = c < _cells[r].Count ? _cells[r][c] : null;
                    if (!string.IsNullOrEmpty(text))
                        entities.Add(new MText { Contents = text, Location = new Point3d(left + w / 2, top - h / 2, 0), Attachment = AttachmentPoint.MiddleCenter, TextHeight = h / 3, Width = w });
                    left += w;
                }
                top -= h;
            }
            entitySet.Add(BlockReference.FromEntities(_position, entities));
        }

        protected override IEnumerable<Point3d> BoundingPoints
        {
            get
            {
                yield return _position;
                yield return new Point3d(_position.X + Enumerable.Range(0, Columns).Sum(ColumnWidth), _position.Y - Enumerable.Range(0, Rows).Sum(RowHeight), _position.Z);
            }
        }
    }
}
