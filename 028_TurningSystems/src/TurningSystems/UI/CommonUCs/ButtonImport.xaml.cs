/*
 * A button that binds to itself through DataContext = this. ButtonText drives both the bound label
 * and the textBlock margin: zero when the text is null or empty, 5 units left and right otherwise,
 * followed by a PropertyChanged notification.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TurningSystems.UI.CommonUCs;

/// <summary>
/// Default button for enabling the import method
/// </summary>
public partial class ButtonImport : Button, INotifyPropertyChanged
{
    public ButtonImport()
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
            // Assigning a non-string object makes this cast throw, so only strings or null are
            // valid.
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
