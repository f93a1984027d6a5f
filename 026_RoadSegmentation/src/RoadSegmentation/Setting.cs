/*
 * Holds the user's choices for corridor segmentation and exposes them for WPF binding through
 * INotifyPropertyChanged. Setting an id or selection property also records its name in the
 * matching Saved string, refreshes dependent lists such as sample line group names, region names
 * and the filtered solid sequences, and raises change notifications.
 * PopulateFieldsFromSavedStrings uses the Saved strings to rebuild the ids by name.
 * ValidateSettings then checks the result before use, showing a message box and throwing on the
 * first missing choice. The drawing constructor loads every extracted corridor solid once and
 * refuses to build a Setting when there are none.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using RoadSegmentation.Model;
using RoadSegmentation.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using ACApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace RoadSegmentation
{
    public partial class Setting : INotifyPropertyChanged
    {
        #region Saved parameters
        // Used by the factory to save the setting in Autocad drawing and reload them when the user open the dialog.
        public string SavedAlignmentName;
        public string SavedCorridorName;
        public string SavedCutLayerName;
        public string SavedFillLayerName;
        public string SavedProfileName;
        public string SavedSampleLinesGroupName;
        public string SavedRegionsNames;
        public string SavedVolumeFilePath;
        #endregion

        #region Public properties

        /// <summary>
        /// Each id setter stores the object's name in its Saved string through CivilHelper.GetName,
        /// because the name, not the id, is what gets reloaded later.
        /// </summary>
        public ObjectId<LayerTableRecord> CutLayerId
        {
            get { return _cutLayerId; }
            set { _cutLayerId = value; SavedCutLayerName = CivilHelper.GetName(_cutLayerId); }
        }

        public ObjectId<LayerTableRecord> FillLayerId
        {
            get { return _fillLayerId; }
            set { _fillLayerId = value; SavedFillLayerName = CivilHelper.GetName(_fillLayerId); }
        }

        /// <summary>
        /// Unlike AlignmentId and CorridorId, the layer and profile setters raise no change
        /// notification.
        /// </summary>
        public ObjectId<Profile> ProfileID
        {
            get { return _profileID; }
            set { _profileID = value; SavedProfileName = CivilHelper.GetName(_profileID); }
        }

        public ObjectId<Alignment> AlignmentId       
        {
            get { return _alignmentId;}
            // Changing the alignment replaces SampleLineGroupNames with the keys of its group
            // lookup. It notifies twice, once for AlignmentId and once for the new names, so a
            // bound group list refreshes.
            set { _alignmentId = value; NotifyPropertyChanged(); SavedAlignmentName = CivilHelper.GetName(_alignmentId);
                SampleLineGroupNames = CivilHelper.GetSampleLineGroupNamesIDs(_alignmentId).Keys;
                NotifyPropertyChanged(nameof(SampleLineGroupNames));
            }
        }

        public string SelectedSampleLinesGroupName
        {
            get { return _selectedSampleLinesGroupName; }
            set { _selectedSampleLinesGroupName = value; SavedSampleLinesGroupName = _selectedSampleLinesGroupName; NotifyPropertyChanged(); }
        }

        public ObjectId<Corridor> CorridorId
        {
            get { return _corridorId; }
            set
            {
                // The corridor name is saved before the solid filter is built. The Where lambda
                // reads SavedCorridorName each time the sequence is enumerated, not once at this
                // point.
                _corridorId = value; NotifyPropertyChanged();
                SavedCorridorName = CivilHelper.GetName(_corridorId);
                RegionNames = CivilHelper.GetRegionNames(_corridorId);
                SolidsInSelectedCorridor = AllCorridorSolids.Where(s => s.CorridorName == SavedCorridorName);
                NotifyPropertyChanged(nameof(SolidsInSelectedCorridor));
                NotifyPropertyChanged(nameof(RegionNames));
            }
        }

        /// <summary>
        /// Recomputed from AlignmentId and the selected group on every read, so each access queries
        /// the drawing again.
        /// </summary>
        public IEnumerable<ObjectId<SampleLine>> SampleLines
        {
            get
            {
                return CivilHelper.GetSortedSampleLinesID(AlignmentId, SelectedSampleLinesGroupName);                
            }
        }

        public IList SelectedRegionsNames
        {
            get { return _selectedRegionsNames; }

            set
            {
                _selectedRegionsNames = value; 
                // OfType drops any item that is not a RegionName. The remaining names are joined
                // with commas, so regions R1 and R2 become "R1,R2", which
                // PopulateFieldsFromSavedStrings later splits apart again.
                SelectedRegionsNamesList = _selectedRegionsNames.OfType<RegionName>().Select(rn=>rn.Name);
                SavedRegionsNames = string.Join(",", SelectedRegionsNamesList);
                // SelectedRegionsNamesList and this filter are both lazy queries. When enumerated,
                // they reflect the list and the saved corridor name as they are at that moment.
                SolidsInSelectedCorridorAndRegions = AllCorridorSolids.Where(s => s.CorridorName == SavedCorridorName && SelectedRegionsNamesList.Contains(s.RegionName));
                NotifyPropertyChanged(nameof(SolidsInSelectedCorridorAndRegions));
                NotifyPropertyChanged();
            }
        }

        public string VolumeFilePath
        {
            get { return _volumeFilePath; }
            set { _volumeFilePath = value; SavedVolumeFilePath = _volumeFilePath; NotifyPropertyChanged(); }
        }
        #endregion

        #region Read only properties
        /// <summary>
        ///     Get the names of all the regions in a corridor.
        /// </summary>
        public IEnumerable<RegionName> RegionNames { get; set; }

        /// <summary>
        ///     Get the names of the sample line groups of the alignment.
        /// </summary>
        public IEnumerable<string> SampleLineGroupNames { get; set; }


        public IEnumerable<string> SelectedRegionsNamesList { get; set; }


        /// <summary>
        /// Filled once by the constructor. The per-corridor and per-region sequences are filters
        /// over it.
        /// </summary>
        public readonly IEnumerable<CorridorSolid> AllCorridorSolids;

        public IEnumerable<CorridorSolid> SolidsInSelectedCorridor;
        public IEnumerable<CorridorSolid> SolidsInSelectedCorridorAndRegions;

        /// <summary>
        /// Starts as an empty list so it can be enumerated before any volume file is read.
        /// </summary>
        public IEnumerable<VolumeFileElement> VolumeFileData = new List<VolumeFileElement>();
        #endregion

        #region Private
        private string _selectedSampleLinesGroupName;
        private IList _selectedRegionsNames;
        private string _volumeFilePath;
        #endregion

        #region Constructor
        /// <summary>
        ///     Used by the factory to create a new setting. The must be no external reference and no selection.
        /// </summary>
        public Setting() {
            // Without extracted corridor solids in the drawing, the user sees an error box and
            // construction throws, so no Setting exists in that case.
            this.AllCorridorSolids = CivilHelper.GetAllExtractedCorridorSolids(" -Segmented- ");
            if (AllCorridorSolids.Count() ==0 )
            {
                MessageBox.Show(Resources.ErrorNoSolidInDrawing, Resources.SegmentationofRoadSolids, MessageBoxButton.OK, MessageBoxImage.Error);
                throw new InvalidOperationException(Resources.ErrorNoSolidInDrawing);
            }
        }

        /// <summary>
        ///     Used for testing outside Autocad.
        /// </summary>
        public Setting(IEnumerable<CorridorSolid> allCorridorSolids)
        {
            // Takes the solids as given, with no empty check and no message box.
            this.AllCorridorSolids = allCorridorSolids;
        }

        #endregion

        #region Public methods
        /// <summary>
        ///     Load the previous setting used by the user. By definition the solids are already available.
        /// </summary>
        public void PopulateFieldsFromSavedStrings()
        {
            // The corridor is restored first, and its setter also rebuilds RegionNames and the
            // corridor solid filter.
            CorridorId = CivilHelper.GetCorridorIdByName(SavedCorridorName);
            AlignmentId = CivilHelper.GetAlignementIdByName(SavedAlignmentName);
            if (CorridorId.IsNull || AlignmentId.IsNull)
            {
                MessageBox.Show(string.Format(Resources.ErrorRetrievingSavedSettings, SavedCorridorName, SavedAlignmentName), Resources.SegmentationofRoadSolids,
                                MessageBoxButton.OK, MessageBoxImage.Stop);
                // Probably the file has different extracted corridor surface and no longer match with the  saved name. Leave the setting in uninitialize state.
                return;
            }
            CutLayerId = CivilHelper.GetLayerIdByName(SavedCutLayerName);
            FillLayerId = CivilHelper.GetLayerIdByName(SavedFillLayerName);
            ProfileID = CivilHelper.GetProfileIdByName(SavedProfileName);

            // The group is set after AlignmentId, so that alignment's group names are already
            // loaded.
            this.SelectedSampleLinesGroupName = SavedSampleLinesGroupName;
            // SavedRegionsNames must be non-null here because Split is called on it. Each saved
            // name comes back as a RegionName marked as selected.
            this.SelectedRegionsNames = SavedRegionsNames.Split(',').Select(name=> new RegionName() { IsSelected = true, Name = name }).ToList();
        }

        /// <summary>
        /// Checks run in a fixed order: alignment, corridor, regions, sample line group, then
        /// sample lines. Only the first failure is reported, by a message box followed by an
        /// InvalidOperationException.
        /// </summary>
        public void ValidateSettings()
        {
            if (AlignmentId.IsNull)
            {
                ShowError(Resources.ErrorAlignment);
                throw new InvalidOperationException(Resources.ErrorAlignment);
            }

            if (CorridorId.IsNull)
            {
                ShowError(Resources.ErrorCorridor);
                throw new InvalidOperationException(Resources.ErrorCorridor);
            }

            // SelectedRegionsNamesList is null until regions have been set once, so a null list
            // is treated as an empty selection.
            if (SelectedRegionsNamesList == null || SelectedRegionsNamesList.Count() == 0)
            {
                ShowError(string.Format(Resources.ErrorRegionList, SavedCorridorName));
                throw new InvalidOperationException(string.Format(Resources.ErrorRegionList, SavedCorridorName));
            }

            if(string.IsNullOrEmpty(SelectedSampleLinesGroupName))
            {
                ShowError(string.Format(Resources.ErrorSampleLineGroup, SavedCorridorName));
                throw new InvalidOperationException(Resources.ErrorSampleLineGroup);
            }

            // Reading SampleLines here queries the drawing for the group's sorted sample lines.
            if (SampleLines.Count() == 0)
            {
                ShowError(string.Format(Resources.ErrorSampleLines, SelectedSampleLinesGroupName, SavedCorridorName));
                throw new InvalidOperationException(Resources.ErrorSampleLines);
            }
        }

        // The error box of ValidateSettings, apart so that the checks themselves name no WPF type.
        private static void ShowError(string message) => MessageBox.Show(message, Resources.SegmentationofRoadSolids, MessageBoxButton.OK, MessageBoxImage.Error);
        #endregion

        #region Delegates

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the calling member's name unless a name is given. It then
        /// shows an error box when the notified solid sequence is null.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (propertyName == nameof(SolidsInSelectedCorridor) && SolidsInSelectedCorridor == null)
            {
                MessageBox.Show(string.Format(Resources.ErrorNoSolidForCorridor, SavedCorridorName), Resources.SegmentationofRoadSolids,
                                MessageBoxButton.OK, MessageBoxImage.Error); 
                return;
            }

            if(propertyName == nameof(SolidsInSelectedCorridorAndRegions) && SolidsInSelectedCorridorAndRegions == null)
            {
                MessageBox.Show(string.Format(Resources.ErrorNoSolidForCorridorRegion, SavedCorridorName, SelectedRegionsNames),
                                            Resources.SegmentationofRoadSolids, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Implicit else.
        }
        #endregion

    }
}
