/*
 * Code-behind for a dialog whose XAML binds to the same NetWorkData object that the handlers call,
 * so both read and change one shared state. Buttons pick the start or end structure, request a new
 * cover rotation, or restore the structure list from its saved copies. OK applies the rotation and
 * saves the properties before the base dialog closes.
 */
using System.Windows;

using AutoCAD.Extensions.UI.Dialogs;


namespace TELNERIO.ModifyPipeNetwork.UI;

/// <summary>
/// Interaktionslogik für ChangeCoverDialog.xaml
/// </summary>
public partial class ChangeCoverDialog : AddinBaseDialog
{
    private readonly NetWorkData NetWorkData;

    /// <summary>
    /// Contructor
    /// </summary>
    public ChangeCoverDialog(NetWorkData dialogData)
        : base(ModifyPipeNetworkAddin.Instance)
    {
        InitializeComponent();
        DataContext = dialogData;
        NetWorkData = dialogData;
    }

    public override void OnOk(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
        // Rotation is applied before SaveProperties runs, and both run before base.OnOk, so they
        // act while the dialog is still open.
        NetWorkData.SetRotateCover();
        NetWorkData.SaveProperties();
        base.OnOk(sender, e);
    }

    private void btnchange_Back(object sender, RoutedEventArgs e)
    {
        // AlleAendern is switched off while the list is rebuilt and then restored to its prior
        // value.
        bool alleAendern = NetWorkData.AlleAendern;
        NetWorkData.AlleAendern = false;

        // The current count is read before appending. Copies of the saved structures are added at
        // the end, then that many items are removed from the front. For example, 3 current and 4
        // saved give 7 items, and 3 removals leave the 4 copies.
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
        NetWorkData.AlleAendern = alleAendern;
    }

    private void btn_DeckelDrehen_Click(object sender, RoutedEventArgs e)
    {
        NetWorkData.NewRotateCover();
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
