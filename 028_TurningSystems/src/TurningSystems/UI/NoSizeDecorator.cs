/*
 * Measures its child with no space and reports zero desired size, so it never asks its parent for
 * room. A TextBox child gets MinWidth 100 and a ComboBox gets 150.
 */
using System.Windows;
using System.Windows.Controls;

namespace TurningSystems.UI;

public class NoSizeDecorator : Decorator
{
    protected override Size MeasureOverride (Size constraint)
    {
        Child.Measure(new Size(0, 0));
        if (Child is TextBox child)
        {
            child.MinWidth = 100;
        }

        if (Child is ComboBox comboBox)
        {
            comboBox.MinWidth = 150;
        }

        return new Size(0, 0);
    }
}
