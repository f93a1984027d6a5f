/*
 * Holds the dialog's two selections, the decimal type and the digit grouping, and raises
 * PropertyChanged on each set so bound controls update. The constructor seeds both selections from
 * saved user settings, so the dialog opens showing the last applied choices.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace StyleModification.Model
{
    public class DecimalSeperatorModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private DecimalTypes _selectedTypeDecimal;
        private DigitalGrouping _selectedTypeDigitalGrouping;
        public DecimalTypes SelectedTypeDecimal { 
            get
            {
                return _selectedTypeDecimal;
            }
            set
            {
                // PropertyChanged is raised on every set, even when the value has not changed.
                _selectedTypeDecimal = value;
                NotifyPropertyChanged();
            }
        }
        public DigitalGrouping SelectedTypeDigitalGrouping
        {
            get
            {
                return _selectedTypeDigitalGrouping;
            }
            set
            {
                _selectedTypeDigitalGrouping = value;
                NotifyPropertyChanged();
            }
        }

        public DecimalSeperatorModel()
        {
            //Load already saved settings and
            //prepopulate the items in the dialog
            SelectedTypeDecimal = (DecimalTypes)Enum.Parse(typeof(DecimalTypes), Properties.Settings.Default.DecimalSeperator);
            SelectedTypeDigitalGrouping = (DigitalGrouping)Enum.Parse(typeof(DigitalGrouping), Properties.Settings.Default.DigitalGrouping);
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter reports itself.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
