/*
 * Holds the settings behind a turning-system dialog and raises PropertyChanged for data binding.
 * The settings cover the chosen alignment, profile, station, styles, layers, assembly set and
 * turning-system type. Every notification except IsUpdateRequired's own sets IsUpdateRequired, and
 * changes inside the assembly set or the turning-system parameters are routed to the same flag.
 * Picking an alignment, profile or station looks up an existing corridor, baseline, region and
 * site, and rebuilds the proposed corridor name. Drawing ids are not serialized: RestoreIds maps
 * the saved names back to ids and rebuilds the creator objects, which SaveData discards before
 * writing. CreateObjects resets the original corridor, creates the alignment and corridor, and
 * then shows their temporary objects as the preview.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Newtonsoft.Json;
using TSTypes = TurningSystems.TSTypes;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;
using DWGObjects = TurningSystems.Extensions.DWGObjects;
using ExtensionsUI = TurningSystems.UI.Extensions;
using MessageBoxes = TurningSystems.UI.MessageBoxes;

namespace TurningSystems.Model
{
	using Extensions = TurningSystems.Extensions.Extensions;
	using Properties = TurningSystems.Properties.Resources;

	[Serializable]
	public partial class TurningSystemModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		#region private fields

		private string _fileNameAssemblySet;
		private bool _isAgainstAxisDirection;
		private bool _isFlipSides;
		private bool _isCreateCorridor;
		private bool _isCreateCorridorEnabled;
		private bool _isCreateNewCorridor;
		private bool _isCreateNewCorridorEnabled;
		/// <summary>
		/// Dirty flag that NotifyPropertyChanged and SetUpdateRequired set to true on any change;
		/// nothing in this class sets it back to false.
		/// </summary>
		private bool _isUpdateRequired;
		private double _restrictedAreaWidth;
		private double _intervalAtTangents;
		private double _intervalAtArcs;

		private string _nameAlignmentLabelStyle;
		private string _nameAlignmentStyle;
		private string _nameLayerRestrictedArea;
		private string _nameLayerTurningSystem;
		private string _nameNewCorridor;
		private string _nameOldCorridor;
		private string _nameProfileLabelStyle;
		private string _nameProfileStyle;
		private string _nameSite;
		private string _nameTurningSystem;

		private Station _station;
		private TSTypes.TurningSystem _turningSystem;

		private AssemblySetModel _assemblySet;

		#endregion private fields

		#region public properties

		public TSTypes.CreateAlignment CreateAlignment;

		public TSTypes.CreateCorridor CreateCorridor;
		public CreateProfile CreateProfile;
		public string NameOldBaseline;

		public string NameAlignment;
		public string NameProfile;

		/// <summary>
		/// Filled by SetCorridorPageParameters from the corridor lookup rather than loaded from
		/// JSON.
		/// </summary>
		[JsonIgnore] public Baseline OldBaseline;
		[JsonIgnore] public BaselineRegion OldBaselineRegion;

		public double IntervalAtTangents
		{
			get { return _intervalAtTangents; }
			set
			{
				if (_intervalAtTangents != value)
				{
					_intervalAtTangents = value;
					NotifyPropertyChanged();
				}
			}
		}

		public double IntervalAtArcs
		{
			get { return _intervalAtArcs; }
			set
			{
				if (_intervalAtArcs != value)
				{
					_intervalAtArcs = value;
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// This setter and the others without an equality check notify, and so mark an update
		/// required, even when the same value is assigned again.
		/// </summary>
		public bool IsAgainstAxisDirection
		{
			get { return _isAgainstAxisDirection; }
			set
			{
				_isAgainstAxisDirection = value;
				NotifyPropertyChanged();
			}
		}

		public bool IsFlipSides
		{
			get { return _isFlipSides; }
			set
			{
				_isFlipSides = value;
				NotifyPropertyChanged();
			}
		}

		[JsonIgnore]
		public bool IsCreateCorridor
		{
			get { return _isCreateCorridor; }
			set
			{
				_isCreateCorridor = value;
				// Offers a new corridor only when no existing corridor was found for the current
				// selection and corridor creation is on.
				IsCreateNewCorridor = OldCorridorId.IsNull && _isCreateCorridor;
				NotifyPropertyChanged();
			}
		}

		[JsonIgnore]
		public bool IsCreateCorridorEnabled
		{
			get { return _isCreateCorridorEnabled; }
			set
			{
				_isCreateCorridorEnabled = value;
				NotifyPropertyChanged();
			}
		}

		[JsonIgnore]
		public bool IsCreateNewCorridor
		{
			get { return _isCreateNewCorridor; }
			set
			{
				_isCreateNewCorridor = value;
				NotifyPropertyChanged();
			}
		}

		[JsonIgnore]
		public bool IsCreateNewCorridorEnabled
		{
			get { return _isCreateNewCorridorEnabled; }
			set
			{
				_isCreateNewCorridorEnabled = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Always raises PropertyChanged, even for an unchanged value. NotifyPropertyChanged skips
		/// re-setting the flag for this name, which stops the setter from recursing into itself.
		/// </summary>
		public bool IsUpdateRequired
		{
			get { return _isUpdateRequired; }
			set
			{
				if (_isUpdateRequired != value)
				{
					_isUpdateRequired = value;
				}

				NotifyPropertyChanged();
			}
		}

		public AssemblySetModel AssemblySet
		{
			get { return _assemblySet; }
			// After storing the value, the setter checks the set's assembly names against the
			// drawing and subscribes to its changes, so edits inside the set also flag an update.
			set
			{
				_assemblySet = value;
				UpdatedAssemblySet();
				AssemblySet.PropertyChanged += SetUpdateRequired;
				NotifyPropertyChanged();
			}
		}

		[JsonIgnore]
		public Dictionary<string, TSTypes.TurningSystem> ListTurningSystem
		{
			get { return TSTypes.TurningSystem.AllTypes; }
		}

		[JsonIgnore] public IEnumerable<string> ListLayers => DWGObjects.Layers;
		[JsonIgnore] public IEnumerable<string> ListAlignmentStyles => DWGObjects.AlignmentStyles.Keys;

		[JsonIgnore] public IEnumerable<string> ListAlignmentLabelStyles => DWGObjects.AlignmentLabelStyles.Keys;

		[JsonIgnore] public IEnumerable<string> ListAssemblies => DWGObjects.Assemblies.Keys;

		[JsonIgnore] public IEnumerable<string> ListProfileStyles => DWGObjects.ProfileStyle.Keys;

		[JsonIgnore] public IEnumerable<string> ListProfileLabelStyles => DWGObjects.ProfileLabelStyles.Keys;

		[JsonIgnore] public IEnumerable<string> ListSurfaces => DWGObjects.Surfaces.Keys;

		public string FileNameAssemblySet
		{
			get { return _fileNameAssemblySet; }
			set
			{
				_fileNameAssemblySet = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// If the chosen file loads, its assemblies are imported into the drawing before the set is
		/// adopted. Otherwise the user is told, and the file name reverts to that of the set
		/// already in use.
		/// </summary>
		public void ValidateAssemblyPathAndImport()
		{
			if (AssemblySetModel.GetAssemblySet(FileNameAssemblySet, out var assemblySet))
			{
				ImportAssemblies(assemblySet);
				AssemblySet = assemblySet;
			}

			else
			{
				MessageBoxes.ShowInvalidAssemblySetFile(FileNameAssemblySet, AssemblySet.FileName);
				FileNameAssemblySet = AssemblySet.FileName;
			}
		}

		public string NameTurningSystem
		{
			get { return _nameTurningSystem; }
			// The requested name is passed through GetValidValue against the known type keys. A
			// type is swapped in only when the resulting key exists; otherwise the previous
			// TurningSystem stays. Its parameters are then hooked to SetUpdateRequired. The
			// TurningSystem notification is raised explicitly so bindings refresh even when no new
			// type was assigned.
			set
			{
				if (_nameTurningSystem == value)
				{
					return;
				}

				_nameTurningSystem = Extensions.GetValidValue(ListTurningSystem.Keys, value);
				if (TSTypes.TurningSystem.AllTypes.TryGetValue(_nameTurningSystem, out TSTypes.TurningSystem ts))
				{
					TurningSystem = ts;
				}

				foreach (TSTypes.ParameterValue pv in TurningSystem.Parameters)
				{
					pv.PropertyChanged += SetUpdateRequired;
				}

				NotifyPropertyChanged(nameof(TurningSystem));
				SetNewCorridorName();
				NotifyPropertyChanged();
			}
		}

		[JsonIgnore]
		public TSTypes.TurningSystem TurningSystem
		{
			get => _turningSystem;
			set
			{
				_turningSystem = value;
				NotifyPropertyChanged();
			}
		}

		public string NameLayerRestrictedArea
		{
			get { return _nameLayerRestrictedArea; }
			set
			{
				if (_nameLayerRestrictedArea != value)
				{
					_nameLayerRestrictedArea = Extensions.GetValidValue(ListLayers, value);
					NotifyPropertyChanged();
				}
			}
		}

		public string NameLayerTurningSystem
		{
			get
			{
				return _nameLayerTurningSystem;
			}
			set
			{
				if (_nameLayerTurningSystem != value)
				{
					_nameLayerTurningSystem = Extensions.GetValidValue(ListLayers, value);
					NotifyPropertyChanged();
				}
			}
		}

		[JsonIgnore]
		public ObjectIdCollection PreviewIds => _previewIds;

		public double RestrictedAreaWidth
		{
			get { return _restrictedAreaWidth; }
			set
			{
				if (_restrictedAreaWidth != value)
				{
					_restrictedAreaWidth = value;
					NotifyPropertyChanged();
				}
			}
		}

		public string NameOldCorridor
		{
			get { return _nameOldCorridor; }
			set
			{
				_nameOldCorridor = value;
				NotifyPropertyChanged();
			}
		}

		[JsonIgnore]
		public string NameNewCorridor
		{
			get { return _nameNewCorridor; }
			set
			{
				_nameNewCorridor = value;
				NotifyPropertyChanged();
			}
		}

		internal void ResetTurningSystem()
		{
			// Resets the current instance and then re-reads the entry for the current name from
			// AllTypes. The NameTurningSystem notification refreshes bindings that depend on the
			// name.
			TurningSystem.Reset();
			TurningSystem = TSTypes.TurningSystem.AllTypes[NameTurningSystem];
			NotifyPropertyChanged(nameof(NameTurningSystem));
		}

		[JsonIgnore]
		public ObjectId<Alignment> IdAlignment
		{
			get
			{
				return _idAlignment;
			}
			set
			{
				// The steps run in this order. The name is stored for serialization, and the
				// station is validated for the new alignment. The preview is cleared, which
				// re-adds the new alignment because the backing field is already set, and the
				// alignment is added again in case the preview was empty. Then the corridor
				// options and the proposed name are recomputed.
				if (value != _idAlignment)
				{
					_idAlignment = value;

					NameAlignment = DWGObjects.GetEntityName<Alignment>(_idAlignment);
					ValidateStation();
					ClearPreviewIds();
					AddIdToPreview(_idAlignment);
					SetCorridorPageParameters();
					SetNewCorridorName();
					NotifyPropertyChanged();
				}
			}
		}

		[JsonIgnore]
		public ObjectId<Profile> IdProfile
		{
			get
			{
				return _idProfile;
			}
			set
			{
				// A new profile changes whether a corridor can be created and which existing
				// corridor matches, so the corridor options are recomputed.
				if (_idProfile != value)
				{
					_idProfile = value;

					NameProfile = DWGObjects.GetEntityName<Profile>(_idProfile);
					SetCorridorPageParameters();
					NotifyPropertyChanged();
				}
			}
		}


		[JsonConverter(typeof(TurningSystems.Extensions.StationJsonConverter))]
		public Station Station
		{
			get => _station;
			// Each station change re-derives the corridor options and the proposed name, since
			// both depend on the station value.
			set
			{
				_station = value;
				ValidateStation();
				SetCorridorPageParameters();
				SetNewCorridorName();
				NotifyPropertyChanged();
			}
		}

		public string NameAlignmentLabelStyle
		{
			get
			{
				return _nameAlignmentLabelStyle;
			}
			set
			{
				if (_nameAlignmentLabelStyle != value)
				{
					_nameAlignmentLabelStyle = Extensions.GetValidValue(ListAlignmentLabelStyles, value);
					NotifyPropertyChanged();
				}
			}
		}

		public string NameAlignmentStyle
		{
			get
			{
				return _nameAlignmentStyle;
			}
			set
			{
				if (_nameAlignmentStyle != value)
				{
					_nameAlignmentStyle = Extensions.GetValidValue(ListAlignmentStyles, value);
					NotifyPropertyChanged();
				}
			}
		}

		public string NameProfileLabelStyle
		{
			get { return _nameProfileLabelStyle; }
			set
			{
				if (_nameProfileLabelStyle != value)
				{
					_nameProfileLabelStyle = Extensions.GetValidValue(ListProfileLabelStyles, value);
					NotifyPropertyChanged();
				}
			}
		}

		public string NameProfileStyle
		{
			get { return _nameProfileStyle; }
			set
			{
				if (_nameProfileStyle != value)
				{
					_nameProfileStyle = Extensions.GetValidValue(ListProfileStyles, value);
					NotifyPropertyChanged();
				}
			}
		}

		public string NameSite
		{
			get
			{
				return _nameSite;
			}
			set
			{
				if (_nameSite != value)
				{
					_nameSite = Extensions.GetValidValue(ListSurfaces, value);
					NotifyPropertyChanged();
				}
			}
		}

		#endregion public properties

		/// <summary>
		/// Creates both id collections up front so PreviewIds and TempObjects are never null for
		/// the add and clear calls.
		/// </summary>
		public TurningSystemModel()
		{
			TempObjects = new ObjectIdCollection();
			_previewIds = new ObjectIdCollection();
			_station = 0;
		}

		/// <summary>
		/// Most names are passed through GetValidValue against the lists read from the drawing.
		/// </summary>
		public void SetDefaults()
		{
			IntervalAtArcs = 0.1;
			IntervalAtTangents = 0.1;
			NameTurningSystem = Extensions.GetValidValue(ListTurningSystem.Keys, _nameTurningSystem);
			NameLayerTurningSystem = Extensions.GetValidValue(ListLayers, _nameLayerTurningSystem);
			NameLayerRestrictedArea = Extensions.GetValidValue(ListLayers, _nameLayerRestrictedArea);

			// The backing field is seeded with the standard style name before the setter runs. If
			// GetValidValue returns that same name, the setter's inequality check skips the
			// assignment and no notification is raised.
			_nameAlignmentStyle = Properties.TxtStandard;
			NameAlignmentStyle = Extensions.GetValidValue(ListAlignmentStyles, _nameAlignmentStyle);
			_nameAlignmentLabelStyle = Properties.TxtStandard;
			NameAlignmentLabelStyle = Extensions.GetValidValue(ListAlignmentLabelStyles, _nameAlignmentLabelStyle);

			_nameProfileStyle = Properties.TxtStandard;
			NameProfileStyle = Extensions.GetValidValue(ListProfileStyles, _nameProfileStyle);
			_nameProfileLabelStyle = Properties.TxtStandard;
			NameProfileLabelStyle = Extensions.GetValidValue(ListProfileLabelStyles, _nameProfileLabelStyle);

			NameSite = Extensions.GetValidValue(ListSurfaces, _nameSite);

			// The boolean result of the load is not checked here; whatever set comes back is
			// assigned and then validated by the AssemblySet setter.
			FileNameAssemblySet = AssemblySetModel.DefaultFile;
			AssemblySetModel.GetAssemblySet(FileNameAssemblySet, out AssemblySetModel assemblySet);
			AssemblySet = assemblySet;

			SetCorridorPageParameters();
		}

		/// <summary>
		/// Passes each of the four assembly names through GetValidValue against the assemblies
		/// present in the drawing.
		/// </summary>
		private void UpdatedAssemblySet()
		{
			AssemblySet.AssemblyLeftEdge = Extensions.GetValidValue(ListAssemblies, AssemblySet.AssemblyLeftEdge);
			AssemblySet.AssemblyRightEdge = Extensions.GetValidValue(ListAssemblies, AssemblySet.AssemblyRightEdge);
			AssemblySet.AssemblyAlignment = Extensions.GetValidValue(ListAssemblies, AssemblySet.AssemblyAlignment);
			AssemblySet.AssemblyCentralIsland = Extensions.GetValidValue(ListAssemblies, AssemblySet.AssemblyCentralIsland);
		}

		/// <summary>
		/// Duplicates are skipped because ObjectIdCollection itself accepts them. A notification is
		/// raised even if nothing was added.
		/// </summary>
		public void AddIdToPreview(ObjectIdCollection ids)
		{
			foreach (ObjectId id in ids)
			{
				if (!PreviewIds.Contains(id))
				{
					PreviewIds.Add(id);
				}
			}
			NotifyPropertyChanged(nameof(PreviewIds));
		}

		public void AddIdToPreview(ObjectId id)
		{
			// Null ids are ignored, and an already-present id returns early without a
			// notification.
			if (id.IsNull)
			{
				return;
			}
			if (PreviewIds.Contains(id))
			{
				return;
			}
			PreviewIds.Add(id);
			NotifyPropertyChanged(nameof(PreviewIds));
		}

		/// <summary>
		/// The current alignment is always put back after clearing, so the selected alignment stays
		/// visible in the preview. An empty collection is left untouched.
		/// </summary>
		public void ClearPreviewIds()
		{
			if (PreviewIds.Count > 0)
			{
				PreviewIds.Clear();
				AddIdToPreview(IdAlignment);
				NotifyPropertyChanged(nameof(PreviewIds));
			}
		}

		public void SetCorridorPageParameters()
		{

			// Corridor creation needs both an alignment and a profile. For example, an alignment
			// with no profile gives false for both flags.
			IsCreateCorridorEnabled = !IdAlignment.IsNull && !IdProfile.IsNull;
			IsCreateCorridor = !IdAlignment.IsNull && !IdProfile.IsNull;

			(OldCorridorId, NameOldCorridor, OldBaseline, OldBaselineRegion, NameSite) =
					Extensions.GetCorridorBlBlrSite(IdAlignment, IdProfile, Station.Value);
			// These assignments run after the lookup so they override the value the
			// IsCreateCorridor setter derived. That value came from the OldCorridorId held before
			// this call.
			IsCreateNewCorridor = false;
			IsCreateNewCorridorEnabled = true;
			// When no corridor exists, the placeholder name is shown, and a new corridor is forced
			// to follow IsCreateCorridor. The option is then locked because there is nothing to
			// modify instead.
			if (OldCorridorId.IsNull)
			{
				NameOldCorridor = Properties.TxtNoCorridor;
				IsCreateNewCorridor = IsCreateCorridor;
				IsCreateNewCorridorEnabled = false;
			}
		}

		private void SetNewCorridorName()
		{
			// The station is rounded to a whole number with invariant formatting. For example,
			// alignment "A1" at station 125.6 gives "_TurningSystem_A1_126".
			NameNewCorridor = $"_TurningSystem_{NameAlignment}_{Station.Value.ToString("0", CultureInfo.InvariantCulture)}";
		}

		/// <summary>
		/// Rebuilds drawing ids from the names that were serialized. Assigning IdAlignment and
		/// IdProfile runs their setters, which refresh the preview and the corridor options.
		/// </summary>
		public void RestoreIds()
		{
			if (!string.IsNullOrEmpty(NameOldCorridor))
			{
				// If the corridor name is not found, TryGetValue writes the default id, so
				// OldCorridorId becomes null.
				DWGObjects.Corridors.TryGetValue(NameOldCorridor, out OldCorridorId);
			}
			if (!string.IsNullOrEmpty(NameAlignment) && DWGObjects.Alignments.TryGetValue(NameAlignment, out ObjectId<Alignment> idAlignment))
			{
				IdAlignment = idAlignment;
			}

			if (!string.IsNullOrEmpty(NameProfile) && DWGObjects.AllProfiles.TryGetValue(NameProfile, out ObjectId<Profile> idProfile))
			{
				IdProfile = idProfile;
			}

			// TempObjects is rebuilt from scratch out of the creators' restored ids. The creators
			// are recreated first because SaveData sets them to null.
			TempObjects.Clear();
			if (CreateAlignment == null)
			{
				CreateAlignment = new TSTypes.CreateAlignment();
			}

			CreateAlignment.RestoreIds();
			Extensions.Add(TempObjects, CreateAlignment.TempObjects);
			if (CreateCorridor == null)
			{
				CreateCorridor = new TSTypes.CreateCorridor();
			}

			CreateCorridor.RestoreId();
			TempObjects.Add(CreateCorridor.TempObject);
			if (CreateProfile == null)
			{
				CreateProfile = new CreateProfile();
			}

			CreateProfile.RestoreIds();
			Extensions.Add(TempObjects, CreateProfile.TempObjects);
		}

		private void CleanCreators()
		{
			CreateAlignment = null;
			CreateCorridor = null;
			CreateProfile = null;
		}

		/// <summary>
		/// ResetOriginalCorridor runs before anything is created. The alignment is created before
		/// the corridor, and both receive this model.
		/// </summary>
		public void CreateObjects()
		{
			if (CreateAlignment == null)
			{
				CreateAlignment = new TSTypes.CreateAlignment();
			}

			if (CreateCorridor == null)
			{
				CreateCorridor = new TSTypes.CreateCorridor();
			}

			ResetOriginalCorridor();

			CreateAlignment.Create(this);
			CreateCorridor.Create(this);
			TempObjects.Add(CreateCorridor.TempObject);
			Extensions.Add(TempObjects, CreateAlignment.TempObjects);
			// Replaces the preview with the temporary objects. This drops the alignment that
			// ClearPreviewIds would normally keep.
			PreviewIds.Clear();
			AddIdToPreview(TempObjects);
		}

		public void ResetOriginalCorridor()
		{
			if (CreateCorridor == null)
			{
				CreateCorridor = new TSTypes.CreateCorridor();
			}

			CreateCorridor.ResetOriginalCorridor(this);
		}

		/// <summary>
		/// The creators are set to null before the form data is serialized, so they are not
		/// written; RestoreIds recreates them. The turning system and the assembly set are written
		/// by their own serializers.
		/// </summary>
		public void SaveData()
		{
			CleanCreators();
			ExtensionsUI.SerializeFormData(this);
			TurningSystem.SerializeTs();
			AssemblySet.Serialize(string.Empty);
		}

		/// <summary>
		/// Returns false when the import fails. On success, the names that were not imported are
		/// listed one per line, and ListAssemblies is refreshed so bound pickers show the new
		/// assemblies.
		/// </summary>
		public bool ImportAssemblies(AssemblySetModel assemblySet)
		{
			if (assemblySet.ImportAssembly(out List<string> assembliesNotImported))
			{
				if (assembliesNotImported.Count > 0)
				{
					MessageBoxes.ShowAssemblyExists(string.Join("\n", assembliesNotImported));
				}

				NotifyPropertyChanged(nameof(ListAssemblies));

				return true;
			}

			return false;
		}

		/// <summary>
		/// Marks every property change, other than IsUpdateRequired's own, as requiring an update.
		/// Without this exclusion the IsUpdateRequired setter would call back into this method
		/// endlessly.
		/// </summary>
		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			if (propertyName != nameof(IsUpdateRequired))
			{
				IsUpdateRequired = true;
			}
		}

		private void SetUpdateRequired(object sender, PropertyChangedEventArgs e)
		{
			IsUpdateRequired = true;
		}

		/// <summary>
		/// Clamps Station into the alignment's station range. For example, with a range of 0 to
		/// 250, a station of 300 becomes 250 and -5 becomes 0.
		/// </summary>
		private void ValidateStation(Transaction ta)
		{
			Alignment alignment = IdAlignment.GetObject(OpenMode.ForRead);

			{
				if (Station < alignment.StartingStation)
				{
					Station = alignment.StartingStation;
				}

				if (Station > alignment.EndingStation)
				{
					Station = alignment.EndingStation;
				}

				// The direction runs against the axis only when the station sits exactly on the
				// starting station, for example 0 on an alignment starting at 0.
				IsAgainstAxisDirection = Station == alignment.StartingStation;
			}
		}
	}
}
