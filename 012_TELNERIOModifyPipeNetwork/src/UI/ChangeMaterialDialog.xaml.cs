/*
 * Code-behind for a material dialog bound to the NetWorkData it drives. Four combo-box handlers
 * send a change to NetWorkData. Each sends an id read from the box's ToolTip and a flag: true
 * means material, false means dimension. Pipe changes and structure changes go through separate
 * methods. OK runs the material change and saves the properties before closing.
 */
using System.Windows;
using System.Windows.Controls;

using AutoCAD.Extensions.UI.Dialogs;


namespace TELNERIO.ModifyPipeNetwork.UI;

/// <summary>
/// Interaktionslogik für ChangeMaterialDialog.xaml
/// </summary>
public partial class ChangeMaterialDialog : AddinBaseDialog
{
    /// <summary>
    /// Set while a handler's NetWorkData call runs. If any of the four handlers fires again during
    /// that call, it returns without acting, so changes never nest.
    /// </summary>
    private bool IsChange;
    private readonly NetWorkData NetWorkData;

    /// <summary>
    /// Contructor
    /// </summary>
    public ChangeMaterialDialog(NetWorkData dialogData)
        : base(ModifyPipeNetworkAddin.Instance)
    {
        InitializeComponent();
        DataContext = dialogData;
        NetWorkData = dialogData;
    }

    public override void OnOk(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
        NetWorkData.ExecuteChangeMaterial();
        NetWorkData.SaveProperties();
        base.OnOk(sender, e);
    }

    private void btnChange_Material(object sender, RoutedEventArgs e)
    {
        if (!IsChange)
        {
            IsChange = true;
            // The ToolTip must be set on the combo box, because ToString is called on it to get
            // the id.
            string id = ((ComboBox)sender).ToolTip.ToString();
            // true marks a material change, and false in the dimension handler marks a dimension
            // change.
            NetWorkData.DimensionChanged(id, true);
            IsChange = false;
        }
    }

    private void btnChange_Dimension(object sender, RoutedEventArgs e)
    {
        if (!IsChange)
        {
            IsChange = true;
            string id = ((ComboBox)sender).ToolTip.ToString();
            NetWorkData.DimensionChanged(id, false);
            IsChange = false;
        }
    }

    private void btnChange_Material_Schacht(object sender, RoutedEventArgs e)
    {
        if (!IsChange)
        {
            IsChange = true;
            string id = ((ComboBox)sender).ToolTip.ToString();
            // Structure variant of the same pattern. It uses DimensionChanged_Schacht with the
            // same flag meaning.
            NetWorkData.DimensionChanged_Schacht(id, true);
            IsChange = false;
        }
    }

    private void btnChange_Dimension_Schacht(object sender, RoutedEventArgs e)
    {
        if (!IsChange)
        {
            IsChange = true;
            string id = ((ComboBox)sender).ToolTip.ToString();
            NetWorkData.DimensionChanged_Schacht(id, false);
            IsChange = false;
        }
    }

    private void btn_pickStartStructure_Click(object sender, RoutedEventArgs e)
    {
        NetWorkData.PickStructure(true);
    }

    private void btn_pickEndStructure_Click(object sender, RoutedEventArgs e)
    {
        NetWorkData.PickStructure(false);
    }
}
