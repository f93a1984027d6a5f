/*
 * Adds a pick button to the alignment combo box, so the user can select an alignment in the
 * drawing instead of from the list, under the same corridor and type filters.
 */
using System.Windows;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI;

public partial class AlignmentPicker : AlignmentComboBox
{
    public string PickMessage
    {
        get { return (string) GetValue(PickMessageProperty); }
        set { SetValue(PickMessageProperty, value); }
    }

    static AlignmentPicker()
    {
        PickMessageProperty = DependencyProperty.Register(nameof(PickMessage), typeof(string), typeof(AlignmentPicker),
            new PropertyMetadata(Properties.Resources.PickAlignment));

        UpdateMetadata(typeof(AlignmentPicker));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Without a template part named Part_PickAlignment, the control behaves as a plain
        // alignment combo box.
        if (GetTemplateChild("Part_PickAlignment") is System.Windows.Controls.Button btn)
            btn.Click += (s, e) =>
            {
                var result = AlignmentExtensions.PickAlignment(PickMessage, RequiresCorridor, AllowedTypes);
                // A cancelled or failed pick leaves the selection unchanged.
                if (result.Status == PromptStatus.OK) SelectedItem = result.PickedEntity;
            };
    }
}
