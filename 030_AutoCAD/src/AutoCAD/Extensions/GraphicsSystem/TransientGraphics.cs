/*
 * Keeps each drawable it shows through the transient manager, so that Clear can erase every one
 * from the given viewports and then dispose it.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD.Extensions.GraphicsSystem
{
    /// <summary>
    /// Drawables shown on screen as transient graphics (not part of the drawing) until cleared.
    /// </summary>
    public sealed class TransientGraphics
    {
        private readonly List<Drawable> _drawables = new List<Drawable>();

        public void Show(Drawable drawable, IntegerCollection viewports)
        {
            _drawables.Add(drawable);
            TransientManager.CurrentTransientManager.AddTransient(drawable, TransientDrawingMode.Highlight, 128, viewports);
        }

        public void Clear(IntegerCollection viewports)
        {
            foreach (var drawable in _drawables)
            {
                TransientManager.CurrentTransientManager.EraseTransient(drawable, viewports);
                // A drawable is disposed once erased, so it must not be passed to Show again after
                // Clear.
                drawable.Dispose();
            }
            // Emptying the list keeps a second Clear from erasing or disposing the same drawables
            // again.
            _drawables.Clear();
        }
    }
}
