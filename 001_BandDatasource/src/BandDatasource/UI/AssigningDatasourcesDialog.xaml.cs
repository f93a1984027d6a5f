using System.Windows.Input;

using AutoCAD.Extensions.UI.Dialogs;

using BandDatasource.Model;

namespace BandDatasource.UI
{
    public partial class AssigningDatasourcesDialog : AddinBaseDialog
    {
        public AssigningDatasourcesModel DialogData => (AssigningDatasourcesModel)DataContext;

        public AssigningDatasourcesDialog(AssigningDatasourcesModel model) : base(BandDatasourceAddin.Instance)
        {
            InitializeComponent();
            DataContext = model;
        }

        /// <summary>
        /// OK stays disabled until at least one profile view and a pipe network are chosen.
        /// </summary>
        public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
        {
            AssigningDatasourcesModel model = (AssigningDatasourcesModel)DataContext;

            if (model.SelectedProfileViews == null || model.SelectedProfileViews.Count == 0)
            {
                e.CanExecute = false;
                return;
            }
            if (model.SelectedPipeNetworkId.IsNull)
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// The entries are saved before the base class closes the dialog, so they are on disk even
        /// if the assignment later fails.
        /// </summary>
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            DialogData.SerializeFormData();
            base.OnOk(sender, e);
        }

        /// <summary>
        /// Cancel saves too, so entries made before cancelling are offered again on the next run.
        /// </summary>
        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            DialogData.SerializeFormData();
            base.OnCancel(sender, e);
        }

        /// <summary>
        /// The window's size on first load becomes its minimum. After that, SizeToContent is turned
        /// off so that resizing by the user is not undone.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Extensions.ResizeWindow((System.Windows.Window)sender);
        }
    }
}
