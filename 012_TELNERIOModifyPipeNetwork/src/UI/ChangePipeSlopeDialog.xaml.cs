/*
 * Code-behind for a slope dialog bound to the NetWorkData it also calls. Its buttons pick the
 * start or end structure, match slopes, or restore the structure list from its saved copies. OK
 * applies the slope and saves the properties before closing.
 */
using System.Windows;

using AutoCAD.Extensions.UI.Dialogs;


namespace TELNERIO.ModifyPipeNetwork.UI;

/// <summary>
/// Interaktionslogik für ChangePipeSlopeDialog.xaml
/// </summary>
public partial class ChangePipeSlopeDialog : AddinBaseDialog
{
    private readonly NetWorkData NetWorkData;

    /// <summary>
    /// Contructor
    /// </summary>
    public ChangePipeSlopeDialog(NetWorkData dialogData)
        : base(ModifyPipeNetworkAddin.Instance)
    {
        InitializeComponent();
        DataContext = dialogData;
        NetWorkData = dialogData;
    }

    public override void OnOk(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
        NetWorkData.SetActSlope();
        NetWorkData.SaveProperties();
        base.OnOk(sender, e);
    }

    private void btnchange_Back(object sender, RoutedEventArgs e)
    {
        // AlleAendern is held false during the rebuild and restored afterwards.
        bool alleAendern = NetWorkData.AlleAendern;
        NetWorkData.AlleAendern = false;

        // The list is cleared and then refilled with copies, so the saved items themselves never
        // enter the live list.
        NetWorkData.StructureList.Clear();
        foreach (var str in NetWorkData.Save_StructureList)
        {
            StructureData sd = str.Copy();
            NetWorkData.StructureList.Add(sd);
        }

        NetWorkData.SetDescription();
        NetWorkData.AlleAendern = alleAendern;
    }

    private void btn_GefaelleAbgleichen_Click(object sender, RoutedEventArgs e)
    {
        NetWorkData.SetAbgleichen();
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
