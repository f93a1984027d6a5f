/*
 * Hosts the browser for the BIM service's web GUI and follows the AutoCAD selection. Each
 * selection change turns the selected object ids into BIM elements and hands them to the view
 * model. When the view model publishes a non-empty BimKeyUri, the browser navigates to it. Dispose
 * must be called to unhook the selection event and release the browser.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Autodesk.AutoCAD.DatabaseServices;
using NLog;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.UI.ViewModels;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.UI.Dialogs
{
    /// <summary>
    /// Shows the web GUI of the BIM service for the objects the user selects.
    /// </summary>
    public partial class BrowseDialog : UserControl, IDisposable
    {
        private readonly SelectionHandler _selectionHandler;
        private readonly ZENRETIAService _zenretiaService;
        private readonly ILogger _logger;
        private readonly BrowseViewModel _viewModel;

        public BrowseDialog(SelectionHandler selectionHandler, ZENRETIAService zenretiaService, ILogger logger)
        {
            InitializeComponent();
            _selectionHandler = selectionHandler;
            _zenretiaService = zenretiaService;
            _logger = logger;
            DataContext = _viewModel = new BrowseViewModel(zenretiaService, logger);
            _viewModel.PropertyChanged += ViewModelPropertyChanged;
            _selectionHandler.SelectionChanged += SelectionChanged;
            // Starts the view model with an empty selection before the first selection event
            // arrives.
            _viewModel.SelectedEntities = Enumerable.Empty<BIMElement>();
        }

        /// <summary>
        /// Nothing awaits an async void handler, so every error is caught here, logged and shown as
        /// a message instead of escaping.
        /// </summary>
        private async void SelectionChanged(object sender, ObjectId[] objectIds)
        {
            try
            {
                _viewModel.SelectedEntities = (await BIMElement.CreateManyAsync(objectIds, _zenretiaService)).ToList();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error reading the selected BIM elements");
                _viewModel.WriteDbdApiMessage(ex.Message);
            }
        }

        // The address is set from a worker thread; the browser navigates on the UI thread.
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BrowseViewModel.BimKeyUri) && !string.IsNullOrEmpty(_viewModel.BimKeyUri))
                Dispatcher.BeginInvoke(new Action(() => Browser.Navigate(new Uri(_viewModel.BimKeyUri))));
        }

        public void Dispose()
        {
            // Unhooking first stops later selections from reaching a disposed browser.
            _selectionHandler.SelectionChanged -= SelectionChanged;
            Browser.Dispose();
        }
    }
}
