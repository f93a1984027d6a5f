/*
 * Holds the available sight distances for one alignment, profile and driving direction, and turns
 * them into table rows. StationSDs maps each station to its measured sight distance. PopulateRows
 * builds one SightDistanceRow per station, with the gradient taken from Civil 3D profile
 * elevations and the required distance looked up in a StoppingDistanceModel. Elevations are cached
 * per station in _stationHeights, so each station is queried once. Filter picks the model fitting
 * the current alignment, profile and direction, and SetNew copies such a model's data into an
 * existing instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using SightDistances.Model.AvailableSDFile;
using SightDistances.Properties;

namespace SightDistances.Model
{
    public class SightDistanceModel : INotifyPropertyChanged
    {
        public string AlignmentName
        {
            get;

            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public string ProfileName
        {
            get;

            set;
        }

        /// <summary>
        /// The direction implied by the first two keys must agree with IsForward. A match is stored
        /// and announced; a mismatch shows an error listing every entry and keeps the old data. A
        /// dictionary with fewer than two entries is stored without a change notification.
        /// </summary>
        public Dictionary<double, double> StationSDs
        {
            get => _stationSDs;
            set
            {
                if (value.Count > 1
                    && ((value.Keys.ToList().First() <= value.Keys.ToList()[1] && IsForward)
                        || (value.Keys.ToList().First() >= value.Keys.ToList()[1] && !IsForward)))
                {
                    _stationSDs = value;
                    NotifyPropertyChanged();
                }
                else if (value.Count > 1
                         && ((value.Keys.ToList().First() > value.Keys.ToList()[1] && IsForward)
                             || (value.Keys.ToList().First() < value.Keys.ToList()[1] && !IsForward)))
                {
                    MessageBox.Show(
                                    string.Format(
                                    Resources.ErrorSettingSightDistsances,
                                    IsForward ? "Forward" : "Backward",
                                    string.Join(
                                    "; ",
                                    from v in value
                                    select v.Key + ": " + v.Value)),
                                    Resources.TitleSD,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                }
                else
                {
                    _stationSDs = value;
                }
            }
        }

        public ObservableCollection<SightDistanceRow> Rows
        {
            get => _rows;
            set
            {
                _rows = value;
                NotifyPropertyChanged();
            }
        }

        public const int RInt = 3;

        public const string TextUnit = "Unit";

        /// <summary>
        /// True when stations rise in the driving direction. It is fixed at construction, either
        /// from the first two stations or as passed in.
        /// </summary>
        public readonly bool IsForward;

        public readonly string Unit;

        public static char[] Comma = {','};

        /// <summary>
        /// Profile elevations by rounded station. The shown code only adds to this cache and never
        /// clears it.
        /// </summary>
        private readonly Dictionary<double, double> _stationHeights = new Dictionary<double, double>();

        private Dictionary<double, double> _stationSDs;

        private ObservableCollection<SightDistanceRow> _rows;

        public event PropertyChangedEventHandler PropertyChanged;

        public static double ConvertToDouble(string value)
        {
            return SDFile.ConvertToDouble(value);
        }

        /// <summary>
        /// Needs at least two stations, since IsForward comes from comparing the first two keys (10
        /// then 20 gives forward). The dictionary is stored directly, bypassing the setter's
        /// direction check.
        /// </summary>
        public SightDistanceModel(
        string name,
        string alignmentName,
        string profileName,
        string unit,
        Dictionary<double, double> stationSightDistances)
        {
            FileName = name;
            AlignmentName = alignmentName;
            ProfileName = profileName;
            Unit = unit;
            Rows = new ObservableCollection<SightDistanceRow>();
            if (stationSightDistances.Keys.ToList().First()
            <= stationSightDistances.Keys.ToList()[1])
            {
                IsForward = true;
            }
            else
            {
                IsForward = false;
            }

            _stationSDs = stationSightDistances;
        }

        /// <summary>
        /// Empty model returned by Filter when no file model fits; its file name shows the no-file
        /// text.
        /// </summary>
        private SightDistanceModel(string alignmentName, string profileName, bool isForward)
        {
            FileName = Resources.TxtNoFileSelected;
            AlignmentName = alignmentName;
            ProfileName = profileName;
            IsForward = isForward;
            Rows = new ObservableCollection<SightDistanceRow>();
            StationSDs = new Dictionary<double, double>();
        }

        /// <summary>
        /// Takes rows, stations and file name from a model with the same alignment, profile and
        /// direction; this instance keeps its own names and direction. It returns false for a null
        /// or non-matching model and leaves this one unchanged.
        /// </summary>
        public bool SetNew(SightDistanceModel model)
        {
            if (model == null)
            {
                return false;
            }

            if (!model.IsValid(AlignmentName, ProfileName, IsForward))
            {
                return false;
            }

            Rows = model.Rows;
            // Assigning through the setter applies the direction check and the change
            // notification.
            StationSDs = model.StationSDs;
            FileName = model.FileName;
            return true;
        }

        public bool IsValid(string alignmentName, string profileName, bool isForward)
        {
            if (this == null)
            {
                return false;
            }

            // Null or empty names never match, even when this model's own names are empty.
            return (alignmentName?.Any() ?? false)
                   && (profileName?.Any() ?? false)
                   && alignmentName == AlignmentName
                   && profileName == ProfileName
                   && isForward == IsForward;
        }

        /// <summary>
        /// Always returns a model: either the first valid one, with its rows rebuilt for the given
        /// speed, or a fresh empty one for the requested alignment, profile and direction.
        /// </summary>
        public static SightDistanceModel Filter(
        IEnumerable<SightDistanceModel> models,
        StoppingDistanceModel requiredSDModel,
        double speed,
        string alignmentName,
        string profileName,
        bool isForward)
        {
            if (models == null)
            {
                return new SightDistanceModel(alignmentName, profileName, isForward);
            }

            if (!models.Any())
            {
                return new SightDistanceModel(alignmentName, profileName, isForward);
            }

            var model = models.FirstOrDefault(d => d.IsValid(alignmentName, profileName, isForward));
            if (model == null)
            {
                return new SightDistanceModel(alignmentName, profileName, isForward);
            }

            model.PopulateRows(requiredSDModel, speed);
            return model;
        }

        public void PopulateRows(StoppingDistanceModel model, double speed)
        {
            Rows.Clear();
            // Rows are added in dictionary order, but AddRow inserts each one into place, so the
            // final order follows the direction.
            StationSDs.ToList().ForEach(
            sd => { AddRow(model, sd.Key, sd.Value, speed); });
        }

        public void AddRow(StoppingDistanceModel model, double station, double sightDistance, double speed)
        {
            // Stations that round to the same 3-decimal value are added once, matching how
            // HasStation and GetGradient compare stations.
            station = Math.Round(station, RInt);
            if (HasStation(station))
            {
                return;
            }

            var gradient = GetGradient(station);
            var stoppingDistance = model.GetStoppingDistance(speed, gradient);

            SightDistanceRow row = new SightDistanceRow(station, speed, gradient, sightDistance, stoppingDistance);

            // Forward tables stay ascending and backward tables descending. Backward example: with
            // rows 300, 200, 100 and a new row at 150, the scan stops at index 2 because 200 is
            // not below 150, giving 300, 200, 150, 100.
            if (IsForward)
            {
                var index = 0;
                for (; index < Rows.Count && Rows[index].Station < row.Station; index++)
                {
                    ;
                }

                Rows.Insert(index, row);
            }
            else
            {
                var index = Rows.Count;
                for (; index > 0 && Rows[index - 1].Station < row.Station; index--)
                {
                    ;
                }

                Rows.Insert(index, row);
            }
        }

        public bool RemoveRow(SightDistanceRow row)
        {
            if (!HasStation(row.Station))
            {
                return false;
            }

            Rows.Remove(row);
            return true;
        }

        public bool HasStation(double station)
        {
            station = Math.Round(station, RInt);
            return Rows.Any(row => row.Station == station);
        }

        /// <summary>
        /// Percent slope to the next stored station, rounded to one decimal and negated for
        /// backward direction. Example: height 50 at station 100 and 51 at 120 gives 100 × 1 / 20 =
        /// 5.0. A station not among the keys gives NaN.
        /// </summary>
        public double GetGradient(double station)
        {
            station = Math.Round(station, RInt);
            var keys = StationSDs.Keys.ToList();
            var ind = keys.IndexOf(station);
            if (ind > -1)
            {
                var H = GetHeight(station);
                double Hnext;
                if (ind == keys.Count - 1)
                {
                    // Hnext holds a station, not a height. At the last station the previous one is
                    // used, and the sign still comes out right because both differences flip.
                    Hnext = keys.ElementAt(ind - 1);
                }
                else
                {
                    Hnext = keys.ElementAt(ind + 1);
                }

                var Hfuture = GetHeight(Hnext);
                var gradient = Math.Round(100 * (Hfuture - H) / (Hnext - station), 1);
                if (!IsForward)
                {
                    return -gradient;
                }

                return gradient;
            }

            return double.NaN;
        }

        private double GetHeight(double station)
        {
            if (_stationHeights.ContainsKey(station))
            {
                return _stationHeights[station];
            }

            var db = HostApplicationServices.WorkingDatabase;
            // GetCivilAlignment opens objects through ObjectId.GetObject, which needs an open
            // transaction on the working database. An existing transaction is reused; otherwise
            // one is started and disposed without commit, as everything is opened for read.
            if (db.TransactionManager.TopTransaction != null)
            {
                this.GetCivilAlignment(db.TransactionManager.TopTransaction, station);
            }
            else
            {
                using (var ts = db.TransactionManager.StartTransaction())
                {
                    this.GetCivilAlignment(ts, station);
                }
            }

            if (_stationHeights.ContainsKey(station))
            {
                return _stationHeights[station];
            }

            return double.NaN;
        }

        private void GetCivilAlignment(Transaction ts, double station)
        {
            // A missing alignment leaves the cache unchanged, so GetHeight returns NaN.
            var alID = CivilApplication.ActiveDocument.GetSitelessAlignmentId(this.AlignmentName);
            if (!alID.IsNull)
            {
                var al = (Alignment)alID.GetObject(OpenMode.ForRead);
                var profileIds = al.GetProfileIds();
                foreach (ObjectId pid in profileIds)
                {
                    var p = (Profile)pid.GetObject(OpenMode.ForRead);
                    // Profiles are matched by exact, case-sensitive name.
                    if (this.ProfileName.Equals(p.Name))
                    {
                        try
                        {
                            this._stationHeights.Add(station, p.ElevationAt(station));
                        }
                        catch
                        {
                            // When the profile gives no elevation, one is interpolated linearly
                            // between the neighbouring alignment stations. Example: with
                            // neighbours 100 and 120 and station 105, the result is 15/20 ×
                            // elevation(100) + 5/20 × elevation(120).
                            var levels = al.GetStationSet(StationTypes.All).ToList().Select(s => s.RawStation)
                            .OrderBy(d => d).ToList();
                            while (levels.Count > 1)
                            {
                                // The comparisons are strict, so a station equal to one of these
                                // stations, or lying outside them all, gets no entry.
                                if (levels[0] < station && levels[1] > station)
                                {
                                    var difLast = station - levels[0];
                                    var difNext = levels[1] - station;
                                    var difTotal = levels[1] - levels[0];
                                    this._stationHeights.Add(
                                    station,
                                    difNext / difTotal * p.ElevationAt(levels[0])
                                    + difLast / difTotal * p.ElevationAt(levels[1]));
                                    break;
                                }
                                else
                                {
                                    levels.RemoveAt(0);
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool SearchUnit(string[] info, string unit, ref bool bRead)
        {
            if (info.Length > 1 && info[0].Equals(TextUnit))
            {
                if (info[1].Equals(unit))
                {
                    bRead = true;
                }
                else
                {
                    bRead = false;
                }

                return true;
            }

            return false;
        }

        #region IPropertyNotify

        // This method is called by the Set accessor of each property.
        // The CallerMemberName attribute that is applied to the optional propertyName
        // parameter causes the property name of the caller to be substituted as an argument.
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
