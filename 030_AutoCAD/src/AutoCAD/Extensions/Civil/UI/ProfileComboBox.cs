/*
 * Supplies a combo box of profiles, optionally narrowed to one alignment, and a picker variant
 * that can fill the selection by picking in the drawing. SelectProfile carries the alignment
 * filter and builds the items source. ProfileComboBox keeps that filter in step with its
 * AlignmentId dependency property and reloads its items when the property changes after
 * initialization. Items show the Name read by SelectedProfile.
 */
using System.Collections.Generic;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;

namespace AutoCAD.Extensions.Civil.UI;

public partial class SelectProfile
{
  public DependencyObject GetContainerForComboBoxItemOverride()
  {
    return new ProfileComboBoxItem(ObjectId<Profile>.Null);
  }

  public void PrepareContainerForItemOverride(ISelectDBObjectItem<Profile> element,
    ObjectId<Profile> item)
  {
    element.ObjectId = item;
  }

  public IEnumerable<ObjectId<Profile>> ProvideItemsSource()
  {
    // A null AlignmentId means no filter, so every profile in the active document is listed;
    // otherwise only the profiles of that alignment are listed.
    return AlignmentId.IsNull ? CivilApplication.ActiveDocument.GetAllProfiles() : AlignmentId.GetProfiles();
  }
}

public partial class SelectedProfile
{
  public void UpdateFromObjectId(ObjectId<Profile> profileId)
  {
    if (!profileId.IsNull)
      TransactionHelper.Wrap(ta =>
      {
        using var profile = profileId.GetObject(ta);
        ProfileName = profile.Name;
      });
  }
}

public partial class ProfileComboBox : ComboBox<Profile>
{
  /// <summary>
  /// The static constructor runs before any instance constructor, so AlignmentIdProperty is already
  /// registered here, and its default, ObjectId&lt;Alignment&gt;.Null, seeds the filter.
  /// </summary>
  public ProfileComboBox() : base(new SelectProfile
  {
    AlignmentId = (ObjectId<Alignment>)AlignmentIdProperty.DefaultMetadata.DefaultValue
  })
  {
  }

  [Category("Common")]
  public ObjectId<Alignment> AlignmentId
  {
    get => (ObjectId<Alignment>)GetValue(AlignmentIdProperty);
    set => SetValue(AlignmentIdProperty, value);
  }

  private SelectProfile SelectProfile => (SelectProfile)_selectDBObject;

  static ProfileComboBox()
  {
    AlignmentIdProperty =
      DependencyProperty.Register(nameof(AlignmentId), typeof(ObjectId<Alignment>), typeof(ProfileComboBox),
        new PropertyMetadata(ObjectId<Alignment>.Null, alignmentIdChanged));

    UpdateMetadata(typeof(ProfileComboBox));
  }

  private static void alignmentIdChanged(DependencyObject d,
    DependencyPropertyChangedEventArgs e)
  {
    // WPF calls this only when the value actually changes. Before initialization the filter is
    // stored, but the items are not reloaded.
    if (d is ProfileComboBox profileComboBox)
      if (e.NewValue is ObjectId<Alignment> alignmentId)
      {
        profileComboBox.SelectProfile.AlignmentId = alignmentId;
        if (profileComboBox.IsInitialized)
          profileComboBox.updateItemsSource();
      }
  }
}

public class ProfileComboBoxItem : ComboBoxItem<Profile>
{
  public ProfileComboBoxItem(ObjectId<Profile> profileId)
    : base(profileId, new SelectedProfile())
  {
  }

  static ProfileComboBoxItem()
  {
    UpdateMetadata(typeof(ProfileComboBoxItem));
  }

  public string ProfileName => ((SelectedProfile)selectedDBObject).ProfileName;
}


public class ProfilePicker : ProfileComboBox
{
  public static readonly DependencyProperty PickMessageProperty =
    DependencyProperty.Register(nameof(PickMessage), typeof(string), typeof(ProfilePicker),
      new PropertyMetadata(string.Empty));

  static ProfilePicker()
  {
    UpdateMetadata(typeof(ProfilePicker));
  }

  [Category("Common")]
  public string PickMessage
  {
    get => (string)GetValue(PickMessageProperty);
    set => SetValue(PickMessageProperty, value);
  }

  public override void OnApplyTemplate()
  {
    base.OnApplyTemplate();
    // If the template has no Button named Part_PickProfile, no click handler is attached and the
    // picker behaves like a plain ProfileComboBox.
    if (GetTemplateChild("Part_PickProfile") is Button partPickProfile)
      partPickProfile.Click += (s, e) =>
      {
        var pickProfileResult = AlignmentId.PickProfile(PickMessage);
        // Only an OK status changes SelectedItem; a cancelled or failed pick leaves the current
        // selection in place.
        if (pickProfileResult.Status == PromptStatus.OK)
          SelectedItem = pickProfileResult.PickedEntity;
      };
  }
}
