/*
 * Holds the settings for creating a sight-distance band on a Civil 3D profile view and keeps them
 * consistent as the user picks values, raising PropertyChanged from every property setter so a
 * bound view refreshes. The constructor detects the drawing unit, creates a StoppingDistanceModel
 * whose rows supply the speed categories, fills band style and layer lists, and collects
 * sight-distance files for that unit. Setting AlignmentId or ProfileId cascades: the names are
 * copied, the alignment's profile-view station list is rebuilt, forward and backward
 * sight-distance models are re-chosen through SightDistanceModel.Filter, and the band name is
 * regenerated. Changing SpeedCategory instead repopulates the rows of the models already chosen.
 * Properties without XmlIgnore form the saved state, which RefreshFieldsFromSavedData maps back
 * onto drawing objects by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using SightDistances.Model.AvailableSDFile;
using SightDistances.Properties;

namespace SightDistances.Model;

public partial class CreateBandsModel : INotifyPropertyChanged
{
    /// <summary>
    /// Sight-distance files found by SDFile.LookupDirectory for Unit, assigned once in the
    /// constructor; SetAvailableSDModels filters this set for the current alignment, profile and
    /// speed.
    /// </summary>
    private readonly IEnumerable<SightDistanceModel> _sdModels;
    /// <summary>
    /// "m" when the drawing unit's name contains METER, otherwise "ft"; passed to
    /// SDFile.LookupDirectory.
    /// </summary>
    public string Unit;

    #region Fields

    private SightDistanceModel _sightDistancesForward;
    private SightDistanceModel _sightDistancesBackward;
    private List<string> _speedCategories;
    private string _speedCategory;
    private double _styleGap;
    private double _fontHeight;
    private string _layerSightDistanceBackward;
    private string _layerSightDistanceForward;
    private string _layerStoppingDistanceBackward;
    private string _layerStoppingDistanceForward;
    private string _layerBlock;
    private string _bandStyle;
    private string _alignmentName;
    private string _profileName;
    private string _station;
    private string _nameBand;
    /// <summary>
    /// The three file-name fields show the "no file selected" resource text until a model or
    /// stopping-distance file is assigned.
    /// </summary>
    private string _fileNameSDForward = Properties.Resources.TxtNoFileSelected;
    private string _fileNameSDBackward = Properties.Resources.TxtNoFileSelected;
    private string _fileNameRequiredSD = Properties.Resources.TxtNoFileSelected;
    private List<string> _stations;
    /// <summary>
    /// Parallel to Stations: index i in Stations, _startStations and _endStations describes the
    /// same profile view, which ProfileStartStation and ProfileEndStation rely on.
    /// </summary>
    private readonly List<double> _startStations;
    private readonly List<double> _endStations;

    private List<string> _bandStyles;
    private List<string> _layers;
    private StoppingDistanceModel _stoppingDistanceModel;

    /// <summary>
    ///     Sight distances forward
    /// </summary>
    [XmlIgnore]
    public SightDistanceModel SightDistancesForward
    {
        get => _sightDistancesForward;
        private set
        {
            _sightDistancesForward = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Sight distances backward
    /// </summary>
    [XmlIgnore]
    public SightDistanceModel SightDistancesBackward
    {
        get => _sightDistancesBackward;
        private set
        {
            _sightDistancesBackward = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Speed categories list
    /// </summary>
    [XmlIgnore]
    public List<string> SpeedCategories
    {
        get => _speedCategories;
        private set
        {
            _speedCategories = value;
            // The current SpeedCategory is passed through GetValidValue against the new list; the
            // SpeedCategory setter then ignores null or unchanged results and otherwise updates
            // the sight-distance rows.
            SpeedCategory = _speedCategories.GetValidValue(SpeedCategory);
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Speed category
    /// </summary>
    public string SpeedCategory
    {
        get => _speedCategory;
        set
        {
            // Null is ignored rather than clearing the category, so the previous category stays in
            // effect.
            if (value == null)
            {
                return;
            }

            // An unchanged value returns early, so no row recalculation or notification happens.
            if (value == _speedCategory)
            {
                return;
            }

            _speedCategory = value;
            // Rows are recomputed for the new speed before the notification, so listeners read
            // updated models.
            UpdateSightDistanceModel();
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Style gap value
    /// </summary>
    public double StyleGap
    {
        get => _styleGap;
        set
        {
            _styleGap = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Font height value of the band
    /// </summary>
    public double FontHeight
    {
        get => _fontHeight;
        set
        {
            _fontHeight = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Layer SightDistances backward
    /// </summary>
    public string LayerSightDistanceBackward
    {
        get => _layerSightDistanceBackward;
        set
        {
            _layerSightDistanceBackward = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Layer SightDistances forward
    /// </summary>
    public string LayerSightDistanceForward
    {
        get => _layerSightDistanceForward;
        set
        {
            _layerSightDistanceForward = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Layer StoppingDistance backward
    /// </summary>
    public string LayerStoppingDistanceBackward
    {
        get => _layerStoppingDistanceBackward;
        set
        {
            _layerStoppingDistanceBackward = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Layer StoppingDistance forward
    /// </summary>
    public string LayerStoppingDistanceForward
    {
        get => _layerStoppingDistanceForward;
        set
        {
            _layerStoppingDistanceForward = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Layer Block
    /// </summary>
    public string LayerBlock
    {
        get => _layerBlock;
        set
        {
            _layerBlock = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Style Band name
    /// </summary>
    public string BandStyle
    {
        get => _bandStyle;
        set
        {
            _bandStyle = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Alignment name
    /// </summary>
    public string AlignmentName
    {
        get => _alignmentName;
        set
        {
            _alignmentName = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Alignment Id
    /// </summary>
    [XmlIgnore]
    public ObjectId<Alignment> AlignmentId
    {
        get => _alignmentId;
        set
        {
            // AlignmentName is assigned first because SetAvailableSDModels and SetName read it;
            // SetStations reads the Id just stored.
            _alignmentId = value;
            AlignmentName = value.GetName();
            SetStations();
            SetAvailableSDModels();
            SetName();
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Profile name
    /// </summary>
    public string ProfileName
    {
        get => _profileName;
        set
        {
            _profileName = value;
            // Each profile name change re-filters the forward and backward models.
            SetAvailableSDModels();
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Profile Id
    /// </summary>
    [XmlIgnore]
    public ObjectId<Profile> ProfileId
    {
        get => _profileId;
        set
        {
            _profileId = value;
            // Assigning ProfileName triggers SetAvailableSDModels, so picking a profile re-selects
            // the models.
            ProfileName = value.GetName();
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Station
    /// </summary>
    public string Station
    {
        get => _station;
        set
        {
            _station = value;
            // The band name embeds the station label, so it is rebuilt on every change.
            SetName();
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     File name of the SightDistance forward file
    /// </summary>
    [XmlIgnore]
    public string FileNameSDForward
    {
        get => _fileNameSDForward;
        set
        {
            _fileNameSDForward = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     File name of the SightDistance backward file
    /// </summary>
    [XmlIgnore]
    public string FileNameSDBackward
    {
        get => _fileNameSDBackward;
        set
        {
            _fileNameSDBackward = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     File name of the required SightDistances
    /// </summary>
    [XmlIgnore]
    public string FileNameRequiredSD
    {
        get => _fileNameRequiredSD;
        set
        {
            _fileNameRequiredSD = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Band name
    /// </summary>
    public string NameBand
    {
        get => _nameBand;
        set
        {
            _nameBand = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Display labels of the current alignment's profile views, filled by SetStations. If Station
    /// is not among them, IndexOf yields -1 and the ProfileStartStation and ProfileEndStation
    /// getters throw ArgumentOutOfRangeException.
    /// </summary>
    [XmlIgnore]
    public List<string> Stations
    {
        get => _stations;
        private set
        {
            _stations = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     The start station of the profile
    /// </summary>
    [XmlIgnore]
    public double ProfileStartStation => _startStations[Stations.IndexOf(Station)];

    /// <summary>
    ///     The end station of the profile
    /// </summary>
    [XmlIgnore]
    public double ProfileEndStation => _endStations[Stations.IndexOf(Station)];

    /// <summary>
    ///     All Band styles of the drawing
    /// </summary>
    [XmlIgnore]
    public List<string> BandStyles
    {
        get => _bandStyles;
        set
        {
            _bandStyles = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     All available layers
    /// </summary>
    [XmlIgnore]
    public List<string> Layers
    {
        get => _layers;
        private set
        {
            _layers = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     The StoppingDistance model
    /// </summary>
    [XmlIgnore]
    public StoppingDistanceModel StoppingDistanceModel
    {
        get => _stoppingDistanceModel;
        private set
        {
            // Categories are refreshed before SetAvailableSDModels so the filter uses a
            // SpeedCategory drawn from the new rows.
            _stoppingDistanceModel = value;
            SetSpeedCategories();
            SetAvailableSDModels();
            NotifyPropertyChanged();
        }
    }

    #endregion

    #region Public

    public CreateBandsModel()
    {
        Unit = "ft";
        // The DrawingUnits enum name is upper-cased and searched for METER: for example Meter
        // gives "METER" and Unit becomes "m", while Foot leaves "ft".
        if (CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits.ToString().ToUpper()
            .Contains("METER"))
        {
            Unit = "m";
        }

        #region Set start values

        StyleGap = 25;
        FontHeight = 2.5;
        Stations = new List<string>();
        _startStations = new List<double>();
        _endStations = new List<double>();
        // This assignment runs SetSpeedCategories and SetAvailableSDModels while _sdModels is
        // still unassigned; SetAvailableSDModels returns at its name checks because AlignmentName
        // is still null at this point.
        StoppingDistanceModel = new StoppingDistanceModel();

        // Picks the initial category from the list built while StoppingDistanceModel was assigned.
        SpeedCategory = _speedCategories.GetValidValue(SpeedCategory);
        BandStyles = BandStyleData.GetAllStyles().Select(s => s.Name).ToList();
        BandStyle = BandStyles.GetValidValue(Resources.NameSightDistanceBand);
        SetLayers();

        #endregion

        // With no alignment or profile chosen yet, this SetAvailableSDModels call also returns at
        // its name guards; models are chosen once those names are set.
        _sdModels = SDFile.LookupDirectory(Unit);
        SetAvailableSDModels();
    }

    #endregion

    #region Public Methods

    /// <summary>
    ///     Refresh all fields from the saved data
    /// </summary>
    public void RefreshFieldsFromSavedData()
    {
        // The alignment is restored first because the profile lookup below is made through
        // AlignmentId; a saved name not found in the drawing yields a Null Id.
        var alignments = Extensions.GetAllAlignments();
        if (alignments.Any() && alignments.ContainsValue(AlignmentName))
        {
            // The first alignment whose name equals the saved one is used, and its key is cast to
            // ObjectId<Alignment>.
            AlignmentId = (ObjectId<Alignment>)alignments.First(a => a.Value == AlignmentName).Key;
        }
        else
        {
            AlignmentId = ObjectId<Alignment>.Null;
        }

        var profiles = AlignmentId.GetAllAlignmentsWithProfiles();
        if (profiles.Any() && profiles.ContainsValue(ProfileName))
        {
            ProfileId = profiles.First(p => p.Value == ProfileName).Key;
        }
        else
        {
            ProfileId = ObjectId<Profile>.Null;
        }

        // Band style and block layer are re-checked against the current drawing's lists; the other
        // layer properties keep their saved values.
        BandStyle = BandStyles.GetValidValue(BandStyle);
        LayerBlock = Layers.GetValidValue(LayerBlock);
    }

    /// <summary>
    ///     Set the SightDistanceModel
    /// </summary>
    /// <param name="model">SightDistanceModel</param>
    /// <param name="isForward">isForward switch</param>
    public void SetSDModel(SightDistanceModel model, bool isForward)
    {
        // Stores the model and mirrors its FileName into the displayed file name for that
        // direction, as SetSightDistancesForward and SetSightDistancesBackward also do.
        if (isForward)
        {
            SightDistancesForward = model;
            FileNameSDForward = model.FileName;
        }
        else
        {
            SightDistancesBackward = model;
            FileNameSDBackward = model.FileName;
        }
    }

    /// <summary>
    ///     Gets the speed categories
    /// </summary>
    public bool SetSpeedCategories()
    {
        // With null or empty rows, returns false and leaves categories and the required-file name
        // unchanged. Otherwise categories are the distinct row categories in first-seen order, for
        // example rows A, A, B give [A, B].
        if (StoppingDistanceModel.Rows != null && StoppingDistanceModel.Rows.Any())
        {
            SpeedCategories = StoppingDistanceModel.Rows.Select(r => r.Category).Distinct().ToList();
            FileNameRequiredSD = StoppingDistanceModel.FileName;
            return true;
        }

        return false;
    }

    /// <summary>
    ///     Set all available layers layer values
    /// </summary>
    public void SetLayers()
    {
        // Reloads the drawing's layers and resets every layer property to its resource default
        // through GetValidValue, replacing any earlier choice.
        Layers = Extensions.GetAllLayers().ToList();

        LayerBlock = Layers.GetValidValue(Resources.LayerBlock);
        LayerSightDistanceForward = Layers.GetValidValue(Resources.LayerSightDistanceForward);
        LayerSightDistanceBackward = Layers.GetValidValue(Resources.LayerSightDistanceBackward);
        LayerStoppingDistanceForward = Layers.GetValidValue(Resources.LayerStoppingDistanceForward);
        LayerStoppingDistanceBackward = Layers.GetValidValue(Resources.LayerStoppingDistanceBackward);
    }

    public void SetName()
    {
        // For example AlignmentName "Road 1" and Station "0 - 850" give the resource text followed
        // by " - Road 1 0 - 850"; every comma is then turned into a period, so "A,1" becomes
        // "A.1".
        NameBand = Resources.NameSDBand + " - " + AlignmentName + " " + Station;
        NameBand = NameBand.Replace(",", ".");
    }

    public void SetAvailableSDModels()
    {
        // Category, alignment name and profile name must all be set; otherwise the previously
        // chosen models stay as they are.
        if (string.IsNullOrEmpty(SpeedCategory))
        {
            return;
        }

        if (string.IsNullOrEmpty(AlignmentName))
        {
            return;
        }

        if (string.IsNullOrEmpty(ProfileName))
        {
            return;
        }

        var speed = StoppingDistanceModel.GetSpeed(SpeedCategory);
        if (StoppingDistanceModel != null && StoppingDistanceModel.Rows.Any())
        {
            // Filter is called twice with the same inputs, differing only in the direction flag:
            // true for forward, false for backward.
            SetSightDistancesForward(SightDistanceModel.Filter(_sdModels, StoppingDistanceModel, speed, AlignmentName,
                ProfileName, true));
            SetSightDistancesBackward(SightDistanceModel.Filter(_sdModels, StoppingDistanceModel, speed, AlignmentName,
                ProfileName, false));
        }
    }

    #endregion

    /// <summary>
    /// Recomputes rows in place for the current speed on the models already chosen instead of
    /// re-filtering; a null model is skipped, and null or empty stopping-distance rows leave
    /// everything unchanged.
    /// </summary>
    private void UpdateSightDistanceModel()
    {
        if (StoppingDistanceModel != null && StoppingDistanceModel.Rows != null)
        {
            if (!StoppingDistanceModel.Rows.Any())
            {
                return;
            }

            var speed = StoppingDistanceModel.GetSpeed(SpeedCategory);
            SightDistancesForward?.PopulateRows(StoppingDistanceModel, speed);
            SightDistancesBackward?.PopulateRows(StoppingDistanceModel, speed);
        }
    }

    /// <summary>
    /// Keeps the model and its displayed file name together for one direction.
    /// </summary>
    public void SetSightDistancesBackward(SightDistanceModel sdData)
    {
        SightDistancesBackward = sdData;
        FileNameSDBackward = sdData.FileName;
    }

    public void SetSightDistancesForward(SightDistanceModel sdData)
    {
        SightDistancesForward = sdData;
        FileNameSDForward = sdData.FileName;
    }

    #region INotifyPropertyChanged    

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name, so each setter raises the event for
    /// itself.
    /// </summary>
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this,
            new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    private void SetStations()
    {
        // The transaction scopes the GetObject calls below and is disposed when the method
        // returns.
        using var ta = new OpenCloseTransaction();
        // Builds a new list and assigns it when filled, so bound views get a change notification;
        // the two private lists are cleared in place because nothing binds to them.
        var stations = new List<string>();
        _startStations.Clear();
        _endStations.Clear();
        // A Null alignment leaves all three lists empty.
        if (AlignmentId.Equals(ObjectId<Alignment>.Null))
        {
            Stations = stations;
            return;
        }

        // For each profile view, the start and end stations are appended to the parallel lists and
        // a label is built from their rounded values, for example 0.4 and 849.6 give "0 - 850";
        // Math.Round rounds midpoints to even, so 12.5 gives 12.
        foreach (var profileViewId in AlignmentId.GetObject(OpenMode.ForRead).GetProfileViewIds())
        {
            var profileView = (ProfileView)profileViewId.GetObject(OpenMode.ForRead);
            var name = profileView.DisplayName;
            var profileViewName = profileView.Name;
            var endPoint = profileView.EndPoint;
            var startPoint = profileView.StartPoint;

            _startStations.Add(profileView.StationStart);
            _endStations.Add(profileView.StationEnd);
            stations.Add($"{Math.Round(profileView.StationStart)} - {Math.Round(profileView.StationEnd)}");
        }

        Stations = stations;
    }
}
