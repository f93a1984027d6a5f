/*
 * Holds one sign picture for WPF binding: the bitmap, its number, a block name, an image name and
 * the sign data it belongs to. Only Img and ImgNummer raise PropertyChanged, so changing Block,
 * ImgName or RoadSignData updates no bound view.
 */
using RoadSign;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace RoadSign
{
    public class PicClass : INotifyPropertyChanged
    {
        public BitmapImage Img
        {
            get
            {
                return _Img;
            }
            set
            {
                // Assigning the same bitmap instance again raises nothing, because Img compares by
                // reference; the ImgNummer setter compares string contents instead.
                if (value != _Img)
                {
                    _Img = value;
                    OnPropertyChanged("Img");
                }
            }
        }

        public string ImgNummer
        {
            get
            {
                return _ImgNummer;
            }
            set
            {
                if (value != _ImgNummer)
                {
                    _ImgNummer = value;
                    OnPropertyChanged("ImgNummer");
                }
            }
        }

        public string Block { get; set; }

		public string ImgName { get; set; }

		public RoadSignData RoadSignData { get; set; }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged

        private BitmapImage _Img = null;
        private string? _ImgNummer = null;
    }
}
