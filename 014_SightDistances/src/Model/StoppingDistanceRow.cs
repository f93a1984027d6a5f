/*
 * One entry of the stopping-distance table: category, speed, gradient and required distance, each
 * raising PropertyChanged when set. ToString gives the comma-separated line that
 * StoppingDistanceModel writes and can parse again.
 */
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace SightDistances.Model
{
    public class StoppingDistanceRow : INotifyPropertyChanged
    {
        /// <summary>
        /// Field separator for ToString. A comma inside Category would add fields and stop the line
        /// from reading back as a four-field row.
        /// </summary>
        public const string Comma = ",";

        public string Category
        {
            get => _category;
            set
            {
                _category = value;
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

        private string _category;

        private double _speed;

        private double _stoppingDistance;

        private double _gradient;

        #region Constructors

        /// <summary>
        /// The fourth argument is stored as StoppingDistance. The order is category, speed,
        /// gradient, distance, the same as the file columns.
        /// </summary>
        public StoppingDistanceRow(string category, double speed, double gradient, double sightDistance)
        {
            this.Category = category;
            this.StoppingDistance = sightDistance;
            this.Gradient = gradient;
            this.Speed = speed;
        }

        #endregion

        /// <summary>
        /// Numbers use invariant culture, so '.' marks decimals on every system, matching the
        /// invariant parse in ReadFromFile. Example: category A, speed 50, gradient −4 and distance
        /// 60 give "A,50,-4,60".
        /// </summary>
        public override string ToString()
        {
            return string.Join(
                               StoppingDistanceRow.Comma,
                               this.Category,
                               this.Speed.ToString(CultureInfo.InvariantCulture),
                               this.Gradient.ToString(CultureInfo.InvariantCulture),
                               this.StoppingDistance.ToString(CultureInfo.InvariantCulture));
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
