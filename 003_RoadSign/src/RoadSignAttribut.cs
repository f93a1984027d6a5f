/*
 * Pairs an attribute name with a text value; the one-argument constructor starts the value as an
 * empty string rather than null. Neither property raises PropertyChanged, so later edits are not
 * announced to bindings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RoadSign
{
    public class RoadSignAttribut : INotifyPropertyChanged
    {
        public string Attributname { get; set; }
        public string Attributvalue { get; set; }

        public RoadSignAttribut(string att)
        {
            Attributname = att;
            Attributvalue = "";
        }

        public RoadSignAttribut(string att, string value)
        {
            Attributname = att;
            Attributvalue = value;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged
    }
}
