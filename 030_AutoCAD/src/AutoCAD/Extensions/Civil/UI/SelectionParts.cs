using System.Windows;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace AutoCAD.Extensions.Civil.UI;

// The other halves of the partial selector classes: the filters the controls set and the names the items show.

public partial class SelectAlignment : ISelectDBObject<Alignment>
{
  public bool RequiresCorridor { get; set; }
  public FlaggedAlignmentType AllowedTypes { get; set; } = FlaggedAlignmentType.All;

  public DependencyObject GetContainerForListBoxItemOverride()
  {
    // Containers start with a null id and get their alignment in
    // PrepareContainerForItemOverride.
    return new AlignmentListBoxItem(ObjectId<Alignment>.Null);
  }
}

public partial class SelectOffsetAlignment
{
  public ObjectId<Alignment> BaseAlignmentId { get; set; }
  public bool OnlyDynamicUpdate { get; set; }
}

public partial class SelectProfile : ISelectDBObject<Profile>
{
  public ObjectId<Alignment> AlignmentId { get; set; }
}

public partial class SelectSurface : ISelectDBObject<Surface>
{
  public FlaggedSurfaceType AllowedTypes { get; set; } = FlaggedSurfaceType.All;
}

public partial class SelectLabelStyle
{
  private readonly LabelStyleCollection _labelStyles;
}

public partial class SelectedAlignment : SelectedDBObject<Alignment>
{
  public string AlignmentName { get; private set; }
}

public partial class SelectedCorridor : SelectedDBObject<Corridor>
{
  public string CorridorName { get; private set; }
}

public partial class SelectedProfile : SelectedDBObject<Profile>
{
  public string ProfileName { get; private set; }
}

public partial class SelectedSurface : SelectedDBObject<Surface>
{
  public string SurfaceName { get; private set; }
}

public partial class SelectedFeatureLineStyle
{
  public string FeatureLineStyleName { get; private set; }
}

public partial class SelectedLabelStyle
{
  public string LabelStyleName { get; private set; }
}

public partial class SelectedNetwork
{
  public string NetworkName { get; private set; }
}

public partial class SelectedPointGroup : SelectedDBObject<PointGroup>
{
  public string PointGroupName { get; private set; }
}

public partial class SelectedPointDescriptionKey : SelectedDBObject<PointDescriptionKey>
{
  public string PointDescriptionKeyName { get; private set; }
}
