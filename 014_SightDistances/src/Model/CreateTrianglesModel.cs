/*
 * Holds the sight-triangle creation settings for a bound view, where each property setter raises
 * PropertyChanged. It is XML-serializable: the drawing-specific lists and alignment ids are
 * excluded, and the alignment names are kept as plain fields so a saved selection can be matched
 * again against the current drawing by ResetValuesFromDrawing. The intersection sight distance
 * comes either from ISDManual or from the speed-category rows of the attached IntersectionSDModel.
 * Assigning that model fills ListSpeedCategories, and switching to regulation mode is refused
 * while that list is null.
 */
using AutoCAD.Extensions;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using SightDistances.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;

namespace SightDistances.Model
{
	public partial class CreateTrianglesModel : INotifyPropertyChanged
	{
		private bool _isManualISD;
		private string _fileRegulation;
		private bool _isParallel;
		private string _layer;
		private string _layerHatch;
		private double _hatchSpacing;
		private string _hatch;
		private string _speedCategory;
		private double _isdManual;
		private double _offsetMainAlignment;
		private double _offsetSecondaryAlignment;
		private double _distanceToIntersection;
		/// <summary>
		/// Station accepts a double through conversion here and in the constructor, and exposes it
		/// again through Value.
		/// </summary>
		private Station _station = 0.0;
		private bool _isAtStation;
		[XmlIgnore]
		public IList<string> ListLayer { get; private set; }
		[XmlIgnore]
		public IList<string> ListHatches { get; private set; }
		[XmlIgnore]
		public IList<string> ListSpeedCategories { get; private set; }
		/// <summary>
		/// Derived only; the IsManualISD setter raises the notification for this property too.
		/// </summary>
		public bool IsRegulationISD => !IsManualISD;

		public bool IsManualISD
		{
			get => _isManualISD;
			set
			{
				_isManualISD = value;

				// Regulation mode needs loaded categories, so without them an error naming the
				// file is shown and manual mode is forced back before both notifications fire.
				if (!_isManualISD && ListSpeedCategories is null)
				{
					MessageBox.Show(string.Format(Resources.MessageUpdateFile, FileNameIntersectionSD), Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
					_isManualISD = true;
				}

				OnPropertyChanged();
				OnPropertyChanged(nameof(IsRegulationISD));
			}
		}
		[XmlIgnore]
		public string FileNameIntersectionSD
		{
			get => _fileRegulation;
			set
			{
				_fileRegulation = value;
				OnPropertyChanged();
			}
		}
		public bool IsParallel
		{
			get => _isParallel;
			set
			{
				_isParallel = value;
				OnPropertyChanged();
			}
		}
		public string Layer
		{
			get => _layer;
			set
			{
				_layer = value;
				OnPropertyChanged();
			}
		}
		public string LayerHatch
		{
			get => _layerHatch;
			set
			{
				_layerHatch = value;
				OnPropertyChanged();
			}
		}
		public double HatchSpacing
		{
			get => _hatchSpacing;
			set
			{
				_hatchSpacing = value;
				OnPropertyChanged();
			}
		}
		public string Hatch
		{
			get => _hatch;
			set
			{
				_hatch = value;
				OnPropertyChanged();
			}
		}
		public string SpeedCategory
		{
			get => _speedCategory;
			set
			{
				_speedCategory = value;
				OnPropertyChanged();
			}
		}
		public double ISDManual
		{
			get => _isdManual;
			set
			{
				_isdManual = value;
				OnPropertyChanged();
			}
		}
		public double OffsetMainAlignment
		{
			get => _offsetMainAlignment;
			set
			{
				_offsetMainAlignment = value;
				OnPropertyChanged();
			}
		}

		public double OffsetSecondaryAlignment
		{
			get => _offsetSecondaryAlignment;
			set
			{
				_offsetSecondaryAlignment = value;
				OnPropertyChanged();
			}
		}
		public double DistanceToIntersection
		{
			get => _distanceToIntersection;
			set
			{
				_distanceToIntersection = value;
				OnPropertyChanged();
			}
		}
		public Station Station
		{
			get => _station;
			set
			{
				_station = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Public fields are serialized while the ids are not, so these names carry the alignment
		/// selection across save and load.
		/// </summary>
		public string MainAlignmentName;
		public string SecondaryAlignmentName;
		[XmlIgnore]
		public ObjectId<Alignment> MainAlignmentId
		{
			get => _mainAlignmentId;
			set
			{
				_mainAlignmentId = value;
				// The name is refreshed on every id assignment, including assignments made by
				// ResetValuesFromDrawing.
				MainAlignmentName = value.GetName();
				OnPropertyChanged();
			}
		}
		[XmlIgnore]
		public ObjectId<Alignment> SecondaryAlignmentId
		{
			get => _secondaryAlignmentId;
			set
			{
				_secondaryAlignmentId = value;
				SecondaryAlignmentName = value.GetName();
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Create triangles either at station or by distance
		/// </summary>
		public bool IsAtStation
		{
			get => _isAtStation;
			set
			{
				_isAtStation = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(IsByDistance));
			}
		}
		public bool IsByDistance => !_isAtStation;
		private IntersectionSDModel _intersectionSDModel;
		[XmlIgnore]
		public IntersectionSDModel IntersectionSDModel
		{
			get => _intersectionSDModel;
			set
			{
				_intersectionSDModel = value;
				// Categories and the file name refresh before notification; a model without rows
				// leaves the previous list and file name in place.
				SetSpeedCategories();
				OnPropertyChanged();
			}
		}
		public CreateTrianglesModel()
		{
			// Assigned first so that the speed categories are filled before the mode and default
			// values below are applied.
			IntersectionSDModel = new IntersectionSDModel();

			IsManualISD = true;
			IsParallel = false;
			IsAtStation = false;
			OffsetMainAlignment = 1.5;
			OffsetSecondaryAlignment = 1.5;
			ISDManual = 20;
			DistanceToIntersection = 5;
			Station = 20;
			HatchSpacing = 1;
		}
		/// <summary>
		/// Returns NaN when no row's Category equals SpeedCategory, so callers must check the
		/// result before using it as a distance.
		/// </summary>
		public double GetIntersectionSightDistance()
		{
			if (IsManualISD)
			{
				return ISDManual;
			}

			var intersectionSDRow = IntersectionSDModel.IntersectionSDRows.FirstOrDefault(r => r.Category == SpeedCategory);
			if (intersectionSDRow != null)
			{
				return intersectionSDRow.IntersectionSD;
			}

			return double.NaN;
		}
		private bool SetSpeedCategories()
		{
			if (IntersectionSDModel.IntersectionSDRows is not null && IntersectionSDModel.IntersectionSDRows.Any())
			{
				// Distinct lists a duplicated category once, while the lookup uses its first row:
				// rows "50,47" and "50,55" give one entry "50" and a distance of 47.
				ListSpeedCategories = IntersectionSDModel.IntersectionSDRows.Select(r => r.Category).Distinct().ToList();
				FileNameIntersectionSD = IntersectionSDModel.FileName;
				return true;
			}

			return false;
		}
		/// <summary>
		/// Alignments map ids to names; an empty stored name leaves its id unchanged, and a name
		/// missing from the drawing sets the id to Null.
		/// </summary>
		public void ResetValuesFromDrawing()
		{
			var alignments = Extensions.GetAllAlignments();

			if (!string.IsNullOrEmpty(MainAlignmentName))
			{
				if (alignments.Any(a => a.Value.Equals(MainAlignmentName)))
				{
					MainAlignmentId = alignments.First(a => a.Value.Equals(MainAlignmentName)).Key;
				}
				else
				{
					MainAlignmentId = ObjectId<Alignment>.Null;
				}
			}
			if (!string.IsNullOrEmpty(SecondaryAlignmentName))
			{
				if (alignments.Any(a => a.Value.Equals(SecondaryAlignmentName)))
				{
					SecondaryAlignmentId = alignments.First(a => a.Value.Equals(SecondaryAlignmentName)).Key;
				}
				else
				{
					SecondaryAlignmentId = ObjectId<Alignment>.Null;
				}
			}
			if (!SecondaryAlignmentId.IsNull)
			{
				// The station is recomputed from the secondary alignment only when one is
				// selected.
				Station = SecondaryAlignmentId.GetStationBetweenStartAndEnd(Station.Value);
			}

			SpeedCategory = Extensions.GetValidValue(ListSpeedCategories, SpeedCategory);
			// With no usable category, regulation values cannot be looked up, so manual mode is
			// used.
			if (string.IsNullOrEmpty(SpeedCategory))
			{
				IsManualISD = true;
			}

			// Layer and hatch lists are reread from the drawing, then the stored choices are
			// checked against them.
			ListLayer = Extensions.GetAllLayers().ToList();
			Layer = Extensions.GetValidValue(ListLayer, Layer);
			LayerHatch = Extensions.GetValidValue(ListLayer, LayerHatch);

			ListHatches = Extensions.GetAllHatchPatterns();
			Hatch = Extensions.GetValidValue(ListHatches, Hatch);
		}

		public event PropertyChangedEventHandler? PropertyChanged;
		protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			
			// Selecting the same non-null alignment as both main and secondary only shows an
			// error; the ids stay as assigned.
			if (propertyName == nameof(MainAlignmentId) || propertyName == nameof(SecondaryAlignmentId))
			{
				if (!MainAlignmentId.IsNull && MainAlignmentId == SecondaryAlignmentId)
				{
					MessageBox.Show(Resources.ErrorAlignmentSelection, Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}
		}
	}
}
