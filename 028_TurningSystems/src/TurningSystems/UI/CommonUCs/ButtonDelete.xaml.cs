/*
 * A WPF button whose own markup binds to it: the constructor makes the button its own DataContext,
 * and setting ButtonText stores the value, adjusts the textBlock margin and raises PropertyChanged
 * so those bindings refresh. Null or empty text gives a zero margin, and any other text gets 5
 * units left and right.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TurningSystems.UI.CommonUCs;

/// <summary>
/// Default button for enabling the delete method
/// </summary>
public partial class ButtonDelete : Button, INotifyPropertyChanged
{
    public ButtonDelete()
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
        get
        {
            return _buttonText;
        }
        set
        {
            _buttonText = value;
            // ButtonText must hold a string or null, because this cast throws for any other type.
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
