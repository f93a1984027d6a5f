/*
 * Declares the static dependency-property identifiers of the alignment, profile, surface,
 * corridor, network and offset-alignment controls. Their names match the filter properties of the
 * selector classes (RequiresCorridor, AllowedTypes, BaseAlignmentId, OnlyDynamicUpdate,
 * AlignmentId). Because the fields are static readonly, they can only be assigned during type
 * initialization.
 */
using System.Windows;

namespace AutoCAD.Extensions.Civil.UI;

// The other halves of the partial controls: their dependency properties, registered in each control's static constructor.

public partial class AlignmentComboBox
{
  /// <summary>
  /// The list box declares the same two identifiers, so the combo box and the list box share this
  /// filter pair.
  /// </summary>
  public static readonly DependencyProperty RequiresCorridorProperty;
  public static readonly DependencyProperty AllowedTypesProperty;
}

public partial class AlignmentListBox
{
  public static readonly DependencyProperty RequiresCorridorProperty;
  public static readonly DependencyProperty AllowedTypesProperty;
}

public partial class AlignmentPicker
{
  /// <summary>
  /// Each picker control has only a prompt-text identifier, with no type or corridor filter.
  /// </summary>
  public static readonly DependencyProperty PickMessageProperty;
}

public partial class CorridorPicker
{
  public static readonly DependencyProperty PickMessageProperty;
}

public partial class NetworkPicker
{
  public static readonly DependencyProperty PickMessageProperty;
}

public partial class OffsetAlignmentComboBox
{
  /// <summary>
  /// These two identifiers match SelectOffsetAlignment's BaseAlignmentId and OnlyDynamicUpdate.
  /// </summary>
  public static readonly DependencyProperty BaseAlignmentIdProperty;
  public static readonly DependencyProperty OnlyDynamicUpdateProperty;
}

public partial class OffsetAlignmentPicker
{
  public static readonly DependencyProperty PickMessageProperty;
}

public partial class ProfileComboBox
{
  public static readonly DependencyProperty AlignmentIdProperty;
}

public partial class ProfileListBox
{
  public static readonly DependencyProperty AlignmentIdProperty;
}

public partial class SurfaceListBox
{
  public static readonly DependencyProperty AllowedTypesProperty;
}
