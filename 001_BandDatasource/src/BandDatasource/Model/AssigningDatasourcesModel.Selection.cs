using System.Linq;
using System.Xml.Serialization;

using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

using BandDatasource.Extensions;
using BandDatasource.ViewModels;

namespace BandDatasource.Model
{
    public partial class AssigningDatasourcesModel
    {
        private ObjectId<Alignment> _selectedAlignmentId;
        private ObjectId<Network> _selectedPipeNetworkId;

        [XmlIgnore]
        public ObjectId<Network> SelectedPipeNetworkId
        {
            get => _selectedPipeNetworkId;

            set
            {
                _selectedPipeNetworkId = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Lists the profile views of the selected alignment (all views while none is selected). A
        /// full reload also clears the selection, whose views may lie on another alignment.
        /// </summary>
        private void GetProfileViews(bool reload)
        {
            AllProfileViews = ProfileViewExtensions.GetAllProfileViewsFromActiveDwg()
                .Where(pv => SelectedAlignmentId.IsNull || pv.Object.AlignmentId == SelectedAlignmentId.TheId)
                .Select(pv => new ProfileViewItem(pv))
                .ToList();

            if (reload)
            {
                SelectedProfileViews = null;
            }
        }

        /// <summary>
        /// Restores the saved alignment without the full reload of the setter, so a selection
        /// restored before it is kept. An unknown name leaves no alignment selected.
        /// </summary>
        private void SelectAlignmentByName(string alignmentName)
        {
            if (string.IsNullOrEmpty(alignmentName))
            {
                return;
            }

            _selectedAlignmentId = AlignmentExtensions.GetAllAlignmentsFromActiveDwg(false, FlaggedAlignmentType.All)
                .FirstOrDefault(a => a.Object.Name == alignmentName);
            GetProfileViews(false);
            NotifyPropertyChanged(nameof(SelectedAlignmentId));
        }

        /// <summary>
        /// An unknown name leaves no network selected.
        /// </summary>
        private void SelectNewtworkByName(string networkName)
        {
            if (string.IsNullOrEmpty(networkName))
            {
                return;
            }

            SelectedPipeNetworkId = NetworkExtensions.GetAllNetworksFromActiveDwg()
                .FirstOrDefault(n => n.Object.Name == networkName);
        }
    }
}
