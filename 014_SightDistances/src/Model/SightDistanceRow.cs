/*
 * One line of the sight-distance table: station, speed, gradient, available and required distance,
 * plus two colour strings that flag problems. Each property setter raises PropertyChanged under
 * its own name. The constructor runs ValidateRow once, after all values are set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SightDistances.Model
{
    public class SightDistanceRow : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain field, so changing it raises no notification.
        /// </summary>
        public bool IsSelected;

        public string ErrorColor
        {
            get => _errorColor;
            set
            {
                _errorColor = value;
                NotifyPropertyChanged();
            }
        }

        public string StationColor
        {
            get => _stationColor;
            set
            {
                _stationColor = value;
                NotifyPropertyChanged();
            }
        }

        public double Station
        {
            get => _station;
            set
            {
                _station = value;
                NotifyPropertyChanged();
            }
        }

        public double Speed
        {
            get => _speed;
            set
            {
                _speed = value;
                NotifyPropertyChanged();
            }
        }

        public double SightDistance
        {
            get => _sightDistance;
            set
            {
                _sightDistance = value;
                NotifyPropertyChanged();
            }
        }

        public double StoppingDistance
        {
            get => _stoppingDistance;
            set
            {
                _stoppingDistance = value;
                NotifyPropertyChanged();
            }
        }

        public double Gradient
        {
            get => _gradient;
            set
            {
                _gradient = value;
                NotifyPropertyChanged();
            }
        }

        private string _errorColor;

        private string _stationColor;

        private double _station;

        private double _speed;

        private double _sightDistance;

        private double _stoppingDistance;

        private double _gradient;

        #region Constructors

        public SightDistanceRow(double station, double speed, double gradient, double availableSD, double requiredSD)
        {
            this.Station = station;
            this.Speed = speed;
            this.Gradient = gradient;
            this.SightDistance = availableSD;
            this.StoppingDistance = requiredSD;
            this.IsSelected = false;
            this.ValidateRow();
        }

        #endregion

        /// <summary>
        /// Property setters do not call this method, so the flags stay as computed until it runs
        /// again after an edit.
        /// </summary>
        public void ValidateRow()
        {
            // Both flags are reset first, so a row that has become valid loses its earlier
            // marking.
            this.ErrorColor = "";
            StationColor = "";
            // Example: 80 available against 100 required marks the row red. Comparisons with NaN
            // are false, so a NaN stopping distance alone does not mark it, and neither does a NaN
            // sight distance.
            if (this.SightDistance <= 0 || this.SightDistance < this.StoppingDistance)
            {
                this.ErrorColor = "Red";
            }

            // Negative stations get their own flag, independent of the distance check.
            if (this.Station < 0)
            {
                this.StationColor = "Red";
            }
        }

        #region IPropertyNotify

        // This method is called by the Set accessor of each property.
        // The CallerMemberName attribute that is applied to the optional propertyName
        // parameter causes the property name of the caller to be substituted as an argument.
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
