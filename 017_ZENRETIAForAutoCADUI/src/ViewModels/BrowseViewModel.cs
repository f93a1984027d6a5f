/*
 * Backs the browse panel: when the selection changes, it picks a BIM key, a DINSPEC classification
 * or nothing, and asks ZENRETIAService for the matching page address, which is stored in BimKeyUri
 * for the view to bind to. The SelectedElements setter is the hub, because it sets the status text
 * and then starts one Browse method on a thread-pool task without awaiting it. Each Browse method
 * catches and logs its own exceptions, so a failed lookup leaves BimKeyUri at its previous value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.WebApi;
using NLog;
using System;
using System.Runtime.CompilerServices;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels
{
    public partial class BrowseViewModel : INotifyPropertyChanged
    {
        private string _bimKeyUri;
        private string _dbdApiMessage;
        private bool isLoading;
        private IEnumerable<AbstractBIMElement> _selectedElements;
        private readonly ZENRETIAService _zenretiaService;
        private readonly ILogger _logger;

        /// <summary>
        /// Every Browse method ends by writing here, so the change event may come from a
        /// thread-pool thread rather than the UI thread.
        /// </summary>
        public string BimKeyUri
        {
            get
            {
                return _bimKeyUri;
            }

            set
            {
                _bimKeyUri = value;
                NotifyPropertyChanged();
            }
        }

        public string DbdApiMessage
        {
            get
            {
                return _dbdApiMessage;
            }

            set
            {
                _dbdApiMessage = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsLoading
        {
            get
            {
                return isLoading;
            }

            set
            {
                // Unlike the other setters, this one raises PropertyChanged only when the value
                // actually changes.
                if (isLoading != value)
                {
                    isLoading = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public IEnumerable<BIMElement> SelectedEntities
        {
            get
            {
                return _selectedEntities;
            }

            set
            {
                _selectedEntities = value;
                NotifyPropertyChanged();

                // Forwarding to SelectedElements means that assigning entities also runs the
                // status-message and browse logic below.
                SelectedElements = value;
            }
        }

        public IEnumerable<AbstractBIMElement> SelectedElements
        {
            get
            {
                return _selectedElements;
            }

            set
            {
                _selectedElements = value;

                // Browsing a specific element needs a non-empty selection where every element
                // shares one DinspecType. For example, three walls of the same type pass, while a
                // wall plus a door give two distinct types and fall through to the home page.
                if (_selectedElements.Any() && _selectedElements.Select(e=>e.DinspecType).Distinct().Count() == 1)
                {
                    // With several same-type elements, only the last one decides which page is
                    // shown.
                    var lastSelected = _selectedElements.Last();
                    var bimKey = lastSelected.BIMKey;

                    // An element without a BIM key is classified through its DINSPEC features
                    // instead of being looked up directly.
                    if (string.IsNullOrEmpty(bimKey))
                    {
                        DbdApiMessage = $"Gewähltes Objekt: {SelectedEntities} (keine BIM-Daten angehängt)";

                        // This is fire-and-forget, so the setter returns before BimKeyUri changes,
                        // and overlapping selections can finish in any order.
                        Task.Run(() => BrowseBimType(lastSelected));
                    }
                    else
                    {
                        DbdApiMessage = $"Gewähltes Objekt: {SelectedEntities}";

                        Task.Run(() => BrowseBimData(bimKey));
                    }
                }
                else
                {
                    DbdApiMessage = "Kein Objekt gewählt.";

                    Task.Run(BrowseHome);
                }
            }
        }

        public BrowseViewModel(ZENRETIAService zenretiaService, ILogger logger)
        {
            this._zenretiaService = zenretiaService;
            this._logger = logger;
        }

        /// <summary>
        /// An empty key falls back to the home page, which matters when BrowseBimType receives an
        /// empty key from SetDINSPECFeaturesAsync.
        /// </summary>
        private async Task BrowseBimData(string bimKey)
        {
            try
            {
                if (!string.IsNullOrEmpty(bimKey))
                {
                    BimKeyUri = await _zenretiaService.PresetGuiBIMKeyAsync(bimKey);
                }
                else
                {
                    BimKeyUri = await _zenretiaService.PresetGuiHomeAsync();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error browsing BIM Data");
            }
        }

        private async Task BrowseHome()
        {
            try
            {
                BimKeyUri = await _zenretiaService.PresetGuiHomeAsync();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error browsing Home");
            }

        }

        /// <summary>
        /// Only a BIMElement with a DINSPEC feature set is registered with the service and browsed
        /// by the returned key. Any other element falls back to a name search.
        /// </summary>
        private async Task BrowseBimType(AbstractBIMElement entity)
        {
            try
            {
                //fetch the dinspec classification for the selected object
                if (entity is BIMElement element)
                {
                    var dinspecFeatureSet = DINSPECFeatures.GetDINSPECFeatureSet(element.ObjectId);

                    if (dinspecFeatureSet != null)
                    {
                        var key = await _zenretiaService.SetDINSPECFeaturesAsync(dinspecFeatureSet);

                        await BrowseBimData(key);
                    }
                    else
                    {
                        BimKeyUri = await _zenretiaService.PresetGuiSearchAsync(entity.Name);
                    }
                }
                else
                {
                    BimKeyUri = await _zenretiaService.PresetGuiSearchAsync(entity.Name);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error browsing BIM Type");
            }

        }

        public void WriteDbdApiMessage(string message)
        {
            DbdApiMessage = message;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
