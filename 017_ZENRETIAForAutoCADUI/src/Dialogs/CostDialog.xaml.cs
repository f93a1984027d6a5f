/*
 * Lists the priced BIM elements of the drawing. RefreshAsync clears the view model's list, then
 * the costs service reports each element through a progress meter whose callback adds it to that
 * list.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using NLog;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.UI.ViewModels;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.UI.Dialogs
{
    /// <summary>
    /// The construction costs of the drawing's BIM elements.
    /// </summary>
    public partial class CostDialog : UserControl
    {
        private readonly CostsService _costsService;
        private readonly ILogger _logger;
        /// <summary>
        /// One view model serves the dialog's whole life, and each refresh reuses its list.
        /// </summary>
        private readonly CostViewModel _viewModel = new();

        public CostDialog(ZENRETIAService zenretiaService, ILogger logger)
        {
            InitializeComponent();
            _costsService = new CostsService(zenretiaService);
            _logger = logger;
            DataContext = _viewModel;
        }

        /// <summary>
        /// Prices the elements of the current drawing anew.
        /// </summary>
        public async Task RefreshAsync()
        {
            _viewModel.BimElements.Clear();
            try
            {
                // The using block disposes the progress meter even when pricing fails.
                using var progress = new ProgressMeterCollection<BIMElement>(AutoCADApi.Properties.Resources.GetCostsFromZENRETIA, _viewModel.BimElements.Add);
                await _costsService.GetDrawingCostsAsync(progress);
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so elements added before the failure stay
                // listed.
                _logger.Error(ex, "Error getting the drawing costs");
            }
        }
    }
}
