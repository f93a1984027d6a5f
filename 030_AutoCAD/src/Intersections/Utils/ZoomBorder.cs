/*
 * Wraps its child in a scale followed by a translate transform and drives them from mouse events
 * on the border. The wheel zooms in steps of 0.2 around the cursor, dragging with the left button
 * pans, and a right press restores scale 1 with no offset. Scale and Translate reach into the
 * child's transform group, so they work only once a child has been set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Intersections.Utils
{
    /// <summary>
    /// A border whose child can be zoomed with the mouse wheel, moved with the left button held down and reset with
    /// the right button.
    /// </summary>
    public class ZoomBorder : Border
    {
        private Point _origin;
        private Point _start;

        public override UIElement Child
        {
            get => base.Child;
            set
            {
                // The transform group is built only for a new, non-null child; Scale and Translate
                // cast its first and second entries.
                if (value != null && value != Child)
                {
                    var group = new TransformGroup();
                    group.Children.Add(new ScaleTransform());
                    group.Children.Add(new TranslateTransform());
                    value.RenderTransform = group;
                    // Origin 0,0 anchors the scale at the child's top-left corner, which the zoom
                    // arithmetic assumes.
                    value.RenderTransformOrigin = new Point(0, 0);
                    MouseWheel += (s, e) => Zoom(e);
                    // Pan checks this capture, so moving the mouse without a press does nothing.
                    MouseLeftButtonDown += (s, e) => { _start = e.GetPosition(this); _origin = new Point(Translate.X, Translate.Y); Child.CaptureMouse(); };
                    MouseLeftButtonUp += (s, e) => Child.ReleaseMouseCapture();
                    MouseMove += (s, e) => Pan(e);
                    PreviewMouseRightButtonDown += (s, e) => Reset();
                }
                base.Child = value;
            }
        }

        private ScaleTransform Scale => (ScaleTransform)((TransformGroup)Child.RenderTransform).Children[0];
        private TranslateTransform Translate => (TranslateTransform)((TransformGroup)Child.RenderTransform).Children[1];

        private void Zoom(MouseWheelEventArgs e)
        {
            double zoom = e.Delta > 0 ? .2 : -.2;
            // Zooming out stops once the scale is below 0.4; from 1 the steps go 0.8, 0.6, about
            // 0.4, about 0.2 and no further.
            if (zoom < 0 && Scale.ScaleX < .4) return;
            var at = e.GetPosition(Child);
            // The cursor's position on the border, kept fixed by solving for the new translate:
            // at.X 100, scale 1, translate 0 gives x 100; at scale 1.2 the translate becomes 100 -
            // 120 = -20, and 100 × 1.2 - 20 is still 100.
            double x = at.X * Scale.ScaleX + Translate.X, y = at.Y * Scale.ScaleY + Translate.Y;
            Scale.ScaleX += zoom;
            Scale.ScaleY += zoom;
            Translate.X = x - at.X * Scale.ScaleX;
            Translate.Y = y - at.Y * Scale.ScaleY;
        }

        private void Pan(MouseEventArgs e)
        {
            if (!Child.IsMouseCaptured) return;
            // Drag offset from the press point; the new translate is the one recorded at the
            // press, moved by that offset.
            var v = _start - e.GetPosition(this);
            Translate.X = _origin.X - v.X;
            Translate.Y = _origin.Y - v.Y;
        }

        private void Reset()
        {
            Scale.ScaleX = Scale.ScaleY = 1;
            Translate.X = Translate.Y = 0;
        }
    }
}
