/*
 * Frames a window for capture. It shows the window's title in TitleText and hosts the window
 * itself through a VisualHost in the win panel, with a black border at the window's size.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace SaveWindowUtility;

public partial class TitleBar : UserControl
{
    public TitleBar (System.Windows.Window window ,double borderThickness)
	{
		this.InitializeComponent();
        this.TitleText.Text = window.Title;
        this.win.Children.Add(new VisualHost { Visual = window });
        this.BorderThickness = new Thickness(borderThickness);
        this.BorderBrush = Brushes.Black;
        this.Height = window.Height;
        this.Width = window.Width;
    }
}
