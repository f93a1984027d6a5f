/*
 * Code-behind for the dialog that edits an AssigningDatasourcesModel. The profile view list and
 * the model's selection are kept in step both ways. Model changes re-mark the list, and the user's
 * changes in the list write a new selection back, with a flag that stops the marking from echoing
 * into the model. OK is enabled only with at least one view and a network, and closing either way
 * saves the form data.
 */
using System.Linq;
using System.Windows.Input;

using AutoCAD.Extensions.UI.Dialogs;

using BandDatasource.Model;
using BandDatasource.ViewModels;

namespace BandDatasource.UI
{
    public partial class AssigningDatasourcesDialog : AddinBaseDialog
    {
        public AssigningDatasourcesModel DialogData => (AssigningDatasourcesModel)DataContext;

        public AssigningDatasourcesDialog(AssigningDatasourcesModel model) : base(BandDatasourceAddin.Instance)
        {
            InitializeComponent();
            DataContext = model;
            // The list offers AllProfileViews and marks the model's SelectedProfileViews in it, also picked or restored ones.
            model.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(model.SelectedProfileViews) || e.PropertyName == nameof(model.AllProfileViews))
                    MarkSelectedProfileViews();
            };
            // Marks again once the window is loaded, so a selection restored from saved data shows
            // from the start.
            Loaded += (s, e) => MarkSelectedProfileViews();
        }

        /// <summary>
        /// True while MarkSelectedProfileViews edits the list, whose Clear and Add each raise
        /// SelectionChanged. Without it, each partial list would be written to the model and would
        /// trigger marking again.
        /// </summary>
        private bool _marking;

        private void MarkSelectedProfileViews()
        {
            _marking = true;
            ProfileViewList.SelectedItems.Clear();
            foreach (var item in DialogData.AllProfileViews ?? new object[0])
                if (DialogData.SelectedProfileViews != null && DialogData.SelectedProfileViews.Contains(item))
                    ProfileViewList.SelectedItems.Add(item);
            _marking = false;
        }

        private void ProfileViewList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!_marking)
                DialogData.SelectedProfileViews = ProfileViewList.SelectedItems.Cast<ProfileViewItem>().ToList();
        }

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

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Saved on both OK and Cancel, so the next run starts from the last state.
            DialogData.SerializeFormData();
            base.OnOk(sender, e);
        }

        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            DialogData.SerializeFormData();
            base.OnCancel(sender, e);
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Extensions.ResizeWindow((System.Windows.Window)sender);
        }
    }
}
