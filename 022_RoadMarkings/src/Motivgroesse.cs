/*
 * Holds the size data for one marking motif and variant. The constructor parses six strings into
 * numbers and derives the remaining scaled width and length ratio from them once.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RoadMarkings
{
    public class Motivgroesse : INotifyPropertyChanged
    {

        public string Motiv { get; set; } = "";
        public string Variante { get; set; } = "";
        public double OriginLaenge { get; set; } = 0.0;
        public double OriginBreite { get; set; } = 0.0;
        public double Laenge { get; set; } = 0.0;
        public double Breite { get; set; } = 0.0;
        public double ZoomLaenge { get; set; } = 0.0;
        public double ZoomBreite { get; set; } = 0.0;

        public Motivgroesse(string motiv, string variante, string originlaenge, string originbreite, 
            string laenge, string prozbreite)
        {
            Motiv = motiv;
            Variante = variante;
            // Width scaling multiplies while length scaling divides. For example, OriginBreite 0.5
            // and prozbreite 2 give Breite 1.0, and OriginLaenge 2 with Laenge 3 gives ZoomLaenge
            // 1.5.
            OriginLaenge = MathFunctions.ToDouble(originlaenge);
            Laenge = MathFunctions.ToDouble(laenge);
            OriginBreite = MathFunctions.ToDouble(originbreite);
            ZoomBreite = MathFunctions.ToDouble(prozbreite);
            
            // These derived values are computed only here, so later property assignments do not
            // update them. An OriginLaenge of 0 yields Infinity or NaN under double division
            // rather than an exception.
            Breite = OriginBreite * ZoomBreite;
            ZoomLaenge = Laenge / OriginLaenge;
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


    }
}
