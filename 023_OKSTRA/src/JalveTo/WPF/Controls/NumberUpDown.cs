/*
 * Builds a spin control in code: a NumberBox bound two-way to this control's Value, docked beside
 * two repeat buttons that add or subtract Increment. Text typed into the box and button clicks
 * both end in Value, and a new Value rewrites the box's text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace JalveTo.WPF.Controls
{
    /// <summary>
    /// A <see cref="NumberBox"/> with buttons that raise or lower <see cref="Value"/> by <see cref="Increment"/>.
    /// </summary>
    public class NumberUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(NumberUpDown),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(nameof(Increment), typeof(double), typeof(NumberUpDown), new PropertyMetadata(1.0));

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double Increment
        {
            get => (double)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        public NumberUpDown()
        {
            var box = new NumberBox { VerticalContentAlignment = VerticalAlignment.Center };
            // The binding's source is the control itself, so no DataContext is needed, and TwoWay
            // carries parsed text back into Value.
            box.SetBinding(NumberBox.ValueProperty, new Binding(nameof(Value)) { Source = this, Mode = BindingMode.TwoWay });

            var up = new RepeatButton { Content = "▲", FontSize = 7, Padding = new Thickness(3, 0, 3, 0) };
            // A RepeatButton keeps raising Click while it is held, so with the default Increment
            // of 1.0 three clicks from 0 give 3.
            up.Click += (s, e) => Value += Increment;
            var down = new RepeatButton { Content = "▼", FontSize = 7, Padding = new Thickness(3, 0, 3, 0) };
            down.Click += (s, e) => Value -= Increment;

            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            DockPanel.SetDock(buttons, Dock.Right);

            var panel = new DockPanel();
            // The buttons are added before the box because the DockPanel fills the remaining space
            // with its last child, so the box stretches and the buttons stay at the right.
            panel.Children.Add(buttons);
            panel.Children.Add(box);
            Content = panel;
        }
    }
}
