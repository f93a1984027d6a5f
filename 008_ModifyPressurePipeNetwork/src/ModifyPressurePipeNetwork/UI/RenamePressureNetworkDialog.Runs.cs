using System.Linq;
using System.Windows.Controls;

namespace ModifyPressurePipeNetwork.UI
{
    public partial class RenamePressureNetworkDialog
    {
        /// <summary>
        /// Hands the chosen runs to the model (a list box's SelectedItems cannot be bound).
        /// </summary>
        private void PipeRunsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _Model.SelectedPipeRuns = ((ListBox)sender).SelectedItems.Cast<object>().ToList();
        }
    }
}
