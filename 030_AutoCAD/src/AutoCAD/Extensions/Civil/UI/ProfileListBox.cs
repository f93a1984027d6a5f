/*
 * Supplies a list box of profiles that, like ProfileComboBox, narrows its items to one alignment
 * through the AlignmentId dependency property and reloads them once the control is initialized.
 * The filter lives in the SelectProfile passed to the base, and its ProvideItemsSource reads it.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices; 
using System.ComponentModel;
using System.Windows;

namespace AutoCAD.Extensions.Civil.UI;

public partial class ProfileListBox : ListBox<Profile>
{
  /// <summary>
  /// The filter changes only through alignmentIdChanged, which WPF calls when AlignmentId is set to
  /// a value that differs from the current one.
  /// </summary>
  public ProfileListBox() : base(new SelectProfile())
  {
  }

  [Category("Common")]
  public ObjectId<Alignment> AlignmentId
  {
    get => (ObjectId<Alignment>)GetValue(AlignmentIdProperty);
    set => SetValue(AlignmentIdProperty, value);
  }

  private SelectProfile SelectProfile => (SelectProfile)_selectDBObject;

  static ProfileListBox()
  {
    AlignmentIdProperty =
      DependencyProperty.Register(nameof(AlignmentId), typeof(ObjectId<Alignment>), typeof(ProfileListBox),
        new PropertyMetadata(ObjectId<Alignment>.Null, alignmentIdChanged));


    UpdateMetadata(typeof(ProfileListBox));
  }

  private static void alignmentIdChanged(DependencyObject d,
    DependencyPropertyChangedEventArgs e)
  {
    if (d is ProfileListBox profileListBox)
      if (e.NewValue is ObjectId<Alignment> alignmentId)
      {
        profileListBox.SelectProfile.AlignmentId = alignmentId;
        // Before initialization the filter is only stored, and the reload is left out.
        if (profileListBox.IsInitialized)
          profileListBox.updateItemsSource();
      }
  }
}

public class ProfileListBoxItem : ListBoxItem<Profile>
{
  public ProfileListBoxItem(ObjectId<Profile> profileId)
    : base(profileId, new SelectedProfile())
  {
  }

  static ProfileListBoxItem()
  {
    UpdateMetadata(typeof(ProfileListBoxItem));
  }
}
