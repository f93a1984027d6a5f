/*
 * A Save As button built the same way: ButtonText is bindable, the control is its own DataContext,
 * and each label change resizes the text margin and notifies bindings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace SightDistances.UI.CommonUCs
{
    /// <summary>
    /// Logique d'interaction pour ButtonSaveAs.xaml
    /// </summary>
    public partial class ButtonSaveAs : Button, INotifyPropertyChanged
    {
        private object _buttonText;

        public object ButtonText
        {
            get => _buttonText;
            set
            {
                _buttonText = value;

                // A non-string value throws on the cast. An empty or null label drops the margin,
                // and any other label gets 5 units on each side.
                if (string.IsNullOrEmpty((string)_buttonText))
                    textBlock.Margin = new System.Windows.Thickness(0);

                else
                    textBlock.Margin = new System.Windows.Thickness(5, 0, 5, 0);

                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ButtonSaveAs()
        {
            InitializeComponent();
            // The control's own properties become the binding source for its XAML.
            DataContext = this;
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
