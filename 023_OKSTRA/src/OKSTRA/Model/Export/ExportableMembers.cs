using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using System.Collections.Generic;

namespace OKSTRA.Model.Export
{
    /// <summary>A COGO point to export: its code (raw description), layer, styles and symbol rotation.</summary>
    public partial class ExportablePoint
    {
        public string? CodeName { get; set; }
        public string? Description { get; set; }
        public string? LayerName { get; set; }
        public double MarkerRotation { get; set; }
        public string? PointNumber { get; set; }
        public string? PointStyleName { get; set; }
        public string? PointLabelStyleName { get; set; }
    }

    /// <summary>A TIN surface to export: its triangles, its break lines and all its points.</summary>
    public partial class ExportableDGM
    {
        public string? Name { get; set; }
        public string? Description { get; set; }
        public GeometryInfo? geometryInfo { get; set; }
        public GeometryInfo? BreakLines { get; set; }
    }

    /// <summary>An alignment to export: its elements, design speeds and profiles.</summary>
    public partial class ExportableAlignment
    {
        public string? Name { get; set; }
        public string? Description { get; set; }
        public AlignmentTypeMapper C3DType { get; set; }
        public GeometryInfo? Geometry { get; set; }
        public Dictionary<double, double> DesignSpeed { get; set; } = new Dictionary<double, double>();
        public List<ExportableProfile> Profiles { get; set; } = new List<ExportableProfile>();
    }

    /// <summary>A profile to export: a gradient (FG) or a horizon line (EG) by its vertices.</summary>
    public partial class ExportableProfile
    {
        public string? Name { get; set; }
        public string? Description { get; set; }
        public ProfileType ProfileType { get; set; }
        public GeometryInfo? Geometry { get; set; }
    }

    /// <summary>A corridor to export: its link codes and, per baseline, the cross sections.</summary>
    public partial class ExportableCorridor
    {
        public string? Name { get; set; }
        public string? Description { get; set; }
        public List<string> CodeNames { get; set; } = new List<string>();
        public List<BaseLineHelper> Baselines { get; set; }
    }

    /// <summary>An alignment's superelevation: per lane its cross slopes between the alignment's start and end.</summary>
    public partial class ExportableSuperelevation
    {
        public string? AlignmentName { get; set; }
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        public List<OffsetAlignmentData> OffsetAlignmentData { get; set; }
    }

    /// <summary>A lane of a superelevation: its name, OKSTRA lane number and cross slopes.</summary>
    public class OffsetAlignmentData
    {
        public string? SpurName { get; set; }
        public int OkstraSpurNumber { get; set; }
        public SpurMapping SpurC3D { get; set; }
        public List<SEData> SuperElevationData { get; set; } = new List<SEData>();
    }

    /// <summary>A cross slope (percent) at a station.</summary>
    public class SEData
    {
        public double Station { get; set; }
        public double Slope { get; set; }
    }
}
