/*
 * A user control for a file-browse button that exposes a bindable ButtonText caption. A change to
 * the caption resets the inner text block's horizontal margins and raises PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SightDistances.UI.CommonUCs;

/// <summary>
/// Interaktionslogik für ButtonFileBrowse.xaml
/// </summary>
public partial class ButtonFileBrowse : INotifyPropertyChanged
{
    private object _buttonText;

    public object ButtonText
    {
        get => _buttonText;
        set
        {
            _buttonText = value;
            // The cast accepts only a string or null. Null or empty text gives a uniform zero
            // margin, and non-empty text gets 5 units of spacing on each side.
            if (string.IsNullOrEmpty((string)_buttonText))
                textBlock.Margin = new System.Windows.Thickness(0);
            else
                textBlock.Margin = new System.Windows.Thickness(5, 0, 5, 0);
            NotifyPropertyChanged();
        }
    }

    public ButtonFileBrowse()
    {
        InitializeComponent();
        // The control's own instance is the binding source for its XAML.
        DataContext = this;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
