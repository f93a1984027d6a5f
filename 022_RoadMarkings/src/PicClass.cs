/*
 * Wraps one image with its number so that bindings see changes. Img and ImgNummer raise
 * PropertyChanged only when the new value differs, while Block, ImgName and RoadSignData are plain
 * properties that notify no one.
 */
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RoadMarkings
{
    public class PicClass : INotifyPropertyChanged
    {
        // ---------------------------------------------
        private BitmapImage _Img;
        public BitmapImage Img
        {
            get => _Img;
            set
            {
                // For BitmapImage this compares references, so assigning a different instance of
                // the same picture still raises the event.
                if (value != _Img)
                {
                    _Img = value;
                    OnPropertyChanged(nameof(Img));
                }
            }
        }

        // ---------------------------------------------
        private string _ImgNummer;
        public string ImgNummer
        {
            get => _ImgNummer;
            set
            {
                // String inequality compares by value, so reassigning equal text raises no event.
                if (value != _ImgNummer)
                {
                    _ImgNummer = value;
                    OnPropertyChanged(nameof(ImgNummer));
                }
            }
        }

        /// <summary>
        /// Changes to these auto-properties are not announced, so bound views keep their old
        /// values.
        /// </summary>
        public string Block { get; set; }
        public string ImgName { get; set; }
        public RoadMarkingsData RoadSignData { get; set; }


        // ---------------------------------------------
        // INotifyPropertyChanged Implementation
        // ---------------------------------------------
        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }

}
