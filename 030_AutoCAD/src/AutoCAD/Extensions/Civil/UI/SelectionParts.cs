/*
 * Adds the filter settings of the selector classes and the display name of each selected-object
 * wrapper. Every GetContainerForListBoxItemOverride returns a new list box item built on the Null
 * id of the item's object type, so each container starts without an object. The name properties
 * have private setters, so only their own class assigns them.
 */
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
  /// <summary>
  /// Defaults to false, so alignments without a corridor stay in the list unless a caller sets
  /// this.
  /// </summary>
  public bool RequiresCorridor { get; set; }
  /// <summary>
  /// Initialized to All rather than left at the enum's zero value, so an unset type filter does not
  /// reject alignments by type.
  /// </summary>
  public FlaggedAlignmentType AllowedTypes { get; set; } = FlaggedAlignmentType.All;

  public DependencyObject GetContainerForListBoxItemOverride()
  {
    return new AlignmentListBoxItem(ObjectId<Alignment>.Null);
  }
}

public partial class SelectOffsetAlignment
{
  /// <summary>
  /// There is no initializer, so until it is set this holds the default value of
  /// ObjectId&lt;Alignment&gt;.
  /// </summary>
  public ObjectId<Alignment> BaseAlignmentId { get; set; }
  public bool OnlyDynamicUpdate { get; set; }

  /// <summary>
  /// A fresh container is created on every call; containers are never reused from a shared
  /// instance.
  /// </summary>
  public DependencyObject GetContainerForListBoxItemOverride() => new AlignmentListBoxItem(ObjectId<Alignment>.Null);
}

public partial class SelectCorridor : ISelectDBObject<Corridor>
{
  public DependencyObject GetContainerForListBoxItemOverride() => new CorridorListBoxItem(ObjectId<Corridor>.Null);
}

public partial class SelectProfile : ISelectDBObject<Profile>
{
  /// <summary>
  /// Like BaseAlignmentId, this starts at the default ObjectId&lt;Alignment&gt; until a caller sets
  /// it.
  /// </summary>
  public ObjectId<Alignment> AlignmentId { get; set; }

  public DependencyObject GetContainerForListBoxItemOverride() => new ProfileListBoxItem(ObjectId<Profile>.Null);
}

public partial class SelectSurface : ISelectDBObject<Surface>
{
  /// <summary>
  /// Starts at FlaggedSurfaceType.All, the same default as SelectAlignment's type filter.
  /// </summary>
  public FlaggedSurfaceType AllowedTypes { get; set; } = FlaggedSurfaceType.All;

  public DependencyObject GetContainerForListBoxItemOverride() => new SurfaceListBoxItem(ObjectId<Surface>.Null);
}

public partial class SelectLabelStyle
{
  /// <summary>
  /// Being readonly, this collection can only be assigned in a constructor of SelectLabelStyle.
  /// </summary>
  private readonly LabelStyleCollection _labelStyles;
}

public partial class SelectedAlignment : ISelectedDbObject<Alignment>
{
  /// <summary>
  /// The private setter lets bindings read the alignment name but leaves assigning it to
  /// SelectedAlignment itself; the other Selected classes below follow the same pattern.
  /// </summary>
  public string AlignmentName { get; private set; }
}

public partial class SelectedCorridor : ISelectedDbObject<Corridor>
{
  public string CorridorName { get; private set; }
}

public partial class SelectedProfile : ISelectedDbObject<Profile>
{
  public string ProfileName { get; private set; }
}

public partial class SelectedSurface : ISelectedDbObject<Surface>
{
  public string SurfaceName { get; private set; }
}

public partial class SelectedFeatureLineStyle : ISelectedDbObject<FeatureLineStyle>
{
  public string FeatureLineStyleName { get; private set; }
}

public partial class SelectedLabelStyle : ISelectedDbObject<LabelStyle>
{
  public string LabelStyleName { get; private set; }
}

public partial class SelectedNetwork : ISelectedDbObject<Network>
{
  public string NetworkName { get; private set; }
}

public partial class SelectedPointGroup : ISelectedDbObject<PointGroup>
{
  public string PointGroupName { get; private set; }
}

public partial class SelectedPointDescriptionKey : ISelectedDbObject<PointDescriptionKey>
{
  public string PointDescriptionKeyName { get; private set; }
}
