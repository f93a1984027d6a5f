/*
 * Code-behind for a height dialog whose DataContext is the NetWorkData it also calls. Its buttons
 * set the invert height, restore structures from saved copies, or pick a pipe once a network is
 * selected. OK applies the height and saves the properties before closing.
 */
using System.Windows;

using AutoCAD.Extensions.UI.Dialogs;


namespace TELNERIO.ModifyPipeNetwork.UI;

/// <summary>
/// Interaktionslogik für ChangeHeightDialog.xaml
/// </summary>
public partial class ChangeHeightDialog : AddinBaseDialog
{
    private readonly NetWorkData NetWorkData;

    /// <summary>
    /// Contructor
    /// </summary>
    public ChangeHeightDialog(NetWorkData dialogData)
        : base(ModifyPipeNetworkAddin.Instance)
    {
        InitializeComponent();
        DataContext = dialogData;
        NetWorkData = dialogData;
    }

    public override void OnOk(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
        NetWorkData.SetActHeight();
        NetWorkData.SaveProperties();
        base.OnOk(sender, e);
    }

    private void btn_Sohlhöhe_Click(object sender, RoutedEventArgs e)
    {
        NetWorkData.SetSohlhoehe();
    }

    private void btnchange_Back(object sender, RoutedEventArgs e)
    {
        // Saved copies are appended first, then the original count is removed from the front. With
        // 2 current and 5 saved items, the list goes to 7 and then drops back to the 5 copies.
        int count = NetWorkData.StructureList.Count;
        foreach (var str in NetWorkData.Save_StructureList)
        {
            StructureData sd = str.Copy();
            NetWorkData.StructureList.Add(sd);
        }

        for (int i = 0; i < count; i++)
        {
            NetWorkData.StructureList.RemoveAt(0);
        }

        NetWorkData.SetDescription();
    }

    private void btn_pickPipe_Click(object sender, RoutedEventArgs e)
    {
        // A null network key stops the pick with a message, and PickPipe is never reached.
        if (NetWorkData.SelectedNetworkId.Key.IsNull)
        {
            _ = MessageBox.Show(Properties.Resources.NoNetworkSelected);
            return;
        }

        PickPipe(Properties.Resources.Haltung);
    }
}
