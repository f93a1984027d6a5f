/*
 * A button that is its own DataContext, so bindings in its markup read its properties. Setting
 * ButtonText stores the value, pads the textBlock by 5 units left and right unless the text is
 * null or empty (then no margin), and notifies listeners through PropertyChanged.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TurningSystems.UI.CommonUCs;

/// <summary>
/// Interaction logic for ButtonFileBrowse.xaml
/// </summary>
public partial class ButtonFileBrowse : Button, INotifyPropertyChanged
{
    public ButtonFileBrowse()
    {
        InitializeComponent();

        DataContext = this;
    }

    #region INotifyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region Text

    private object _buttonText;

    /// <summary>
    /// Text shown on the button
    /// </summary>
    public object ButtonText
    {
        get { return _buttonText; }
        set
        {
            _buttonText = value;
            // The value has to be a string or null; this cast throws for anything else.
            if (string.IsNullOrEmpty((string)_buttonText))
            {
                textBlock.Margin = new Thickness(0);
            }
            else
            {
                textBlock.Margin = new Thickness(5, 0, 5, 0);
            }

            NotifyPropertyChanged();
        }
    }

    #endregion
}
