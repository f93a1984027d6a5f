/*
 * Holds dialog data: StationData carries a station with two offset/height pairs and their 3D
 * points, and LineClass pairs a preview image with a line type name, raising PropertyChanged when
 * either of those two changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Media.Imaging;
using C3DHelper;

namespace RoadMarkings
{
    public class StationData : INotifyPropertyChanged
    {
        /// <summary>
        /// Only Station is set here; offsets and heights stay 0 and the points stay at the origin
        /// until assigned.
        /// </summary>
        public StationData(double station)
        {
            Station = station;
        }

        public double Station { get; set; }
        public double AbstandStation { get; set; }
        public double Abstand1 { get; set; }
        public double Hoehe1 { get; set; }
        public double Abstand2 { get; set; }
        public double Hoehe2 { get; set; }
        public Point3d Stationpoint { get; set; }
        public Point3d Point1 { get; set; }
        public Point3d Point2 { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Called without an argument, CallerMemberName makes the compiler pass the calling
        /// member's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class LineClass : INotifyPropertyChanged
    {
        private BitmapImage _Img;

        public BitmapImage Img
        {
            get => _Img;
            set
            {
                // BitmapImage does not overload ==, so this compares references, and a new image
                // object with identical content still raises the event.
                if (value != _Img)
                {
                    _Img = value;
                    OnPropertyChanged(nameof(Img));
                }
            }
        }

        private string _Linientyp;

        public string Linientyp
        {
            get => _Linientyp;
            set
            {
                // Strings compare by value, so assigning the same text again raises no event.
                if (value != _Linientyp)
                {
                    _Linientyp = value;
                    OnPropertyChanged(nameof(Linientyp));
                }
            }
        }

        public RoadMarkingsData RoadSignData { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
