/*
 * Export entry for a text entity, holding the values read for export: layer, style and font,
 * height, content, insertion and alignment points, rotation, text box size, color, and alignment
 * strings. Unset numbers stay zero, points stay at the origin, strings stay null, and Color keeps
 * the default System.Drawing.Color.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using System.Drawing;

namespace OKSTRA.Model.Export;

public class ExportableText(ObjectId<Entity> objectId) : Exportable<Entity>(objectId)
{
	public string? LayerName { get; set; }
	public string? StyleName { get; set; }
	public string? FontName { get; set; }
	public double Fontheight { get; set; }
	public bool isTextBox { get; set; }
	public Point3d Location { get; set; }
	public Point3d AlignmentPoint { get; set; }
	public string? Text { get; set; }
	public double Rotaion { get; set; }
	public double WidthTextBox { get; set; }
	public double HeightTextBox { get; set; }
	public Color Color { get; set; }
	public string? VerticalAlignment { get; set; }
	public string? HorizontalAlignment { get; set; }
	public string? Einfuegeposition { get; set; }
}
