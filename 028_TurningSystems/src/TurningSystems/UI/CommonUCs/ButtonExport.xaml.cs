/*
 * A button whose own XAML bindings resolve against itself, because the constructor sets
 * DataContext to this. Assigning ButtonText sets the textBlock margin to zero for null or empty
 * text and to 5 units on each side otherwise, then raises PropertyChanged so the bound text
 * updates.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TurningSystems.UI.CommonUCs;

/// <summary>
/// Default button for enabling the export method
/// </summary>
public partial class ButtonExport : Button, INotifyPropertyChanged
{
    public ButtonExport()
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
            // Only a string or null may be assigned, since the cast fails on other object types.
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
