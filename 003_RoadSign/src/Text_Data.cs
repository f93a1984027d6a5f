/*
 * Holds one sign text entry: a fixed internal key, the label shown to the user, whether it is
 * drawn and whether it belongs to the box group, with change notification for the two flags.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RoadSign
{
    public class Text_Data : INotifyPropertyChanged
    {
        bool _Drawing;
        bool _InBox;

        public bool Drawing
        {
            get { return _Drawing; }
            set
            {
                if (value != _Drawing)
                {
                    _Drawing = value;
                    // An empty property name tells WPF bindings that every property changed, so
                    // all bindings on this item refresh, not just this one.
                    OnPropertyChanged("");
                }
            }
        }

        public bool InBox
        {
            get
            { return _InBox; }
            set
            {
                if (value != _InBox)
                {
                    _InBox = value;
                    OnPropertyChanged("");
                }
            }
        }

        public string InternalName { get; set; }
        public string DisplayName { get; set; }

        public Text_Data(string internalname, bool inBox)
        {
            InternalName = internalname;
            DisplayName = internalname;
            // New entries start drawn; callers then overwrite Drawing from the settings.
            Drawing = true;
            InBox = inBox;
        }

        /// <summary>
        /// Leaves both flags false and both names null.
        /// </summary>
        public Text_Data() { }


        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
