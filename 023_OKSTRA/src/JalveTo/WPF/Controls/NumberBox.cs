using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalveTo.WPF.Controls
{
    /// <summary>
    /// Text box for a number: the text is parsed into <see cref="Value"/> when it loses focus or on Enter,
    /// and rewritten from the value; text that does not parse is replaced by the last value.
    /// </summary>
    public class NumberBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(NumberBox),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((NumberBox)d).UpdateTextFromValue()));

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        protected virtual bool TryParse(string text, out double value) => double.TryParse(text, out value);

        protected virtual void UpdateTextFromValue() => Text = Value.ToString();

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            UpdateValueFromText();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
                UpdateValueFromText();
        }

        private void UpdateValueFromText()
        {
            if (TryParse(Text, out double value) && !value.Equals(Value))
                Value = value;
            else
                UpdateTextFromValue();
        }
    }
}
