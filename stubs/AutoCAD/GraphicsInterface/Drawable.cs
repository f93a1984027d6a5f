// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.GraphicsInterface): the drawable base; nothing is drawn here.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract class Drawable : RXObject
    {
        public virtual bool IsPersistentDrawable => false;
    }

    public abstract class WorldDraw : RXObject { }

    public struct FontDescriptor
    {
        public FontDescriptor(string typeFace, bool bold, bool italic, int characterSet, int pitchAndFamily)
        {
            TypeFace = typeFace; Bold = bold; Italic = italic; CharacterSet = characterSet; PitchAndFamily = pitchAndFamily;
        }
        public string TypeFace { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public int CharacterSet { get; }
        public int PitchAndFamily { get; }
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum TransientDrawingMode { DirectShortTerm = 0, Highlight = 1, DirectTopmost = 2, Main = 3, Contrast = 4 }

    /// <summary>Keeps the transient graphics shown; nothing is drawn here.</summary>
    public class TransientManager : RXObject
    {
        private readonly System.Collections.Generic.List<(Drawable Drawable, TransientDrawingMode Mode, int SubDrawingMode)> _transients = new System.Collections.Generic.List<(Drawable, TransientDrawingMode, int)>();

        public static TransientManager CurrentTransientManager { get; } = new TransientManager();

        /// <summary>
        /// Ignores viewportNumbers and always returns true; AutoCAD limits the transient to those
        /// viewports.
        /// </summary>
        public bool AddTransient(Drawable drawable, TransientDrawingMode mode, int subDrawingMode, Autodesk.AutoCAD.Geometry.IntegerCollection viewportNumbers)
        {
            _transients.Add((drawable, mode, subDrawingMode));
            return true;
        }

        /// <summary>
        /// Does nothing here; AutoCAD redraws the transient.
        /// </summary>
        public void UpdateTransient(Drawable drawable, Autodesk.AutoCAD.Geometry.IntegerCollection viewportNumbers) { }

        public bool EraseTransient(Drawable drawable, Autodesk.AutoCAD.Geometry.IntegerCollection viewportNumbers) => _transients.RemoveAll(t => t.Drawable == drawable) > 0;

        public void EraseTransients(TransientDrawingMode mode, int subDrawingMode, Autodesk.AutoCAD.Geometry.IntegerCollection viewportNumbers)
            => _transients.RemoveAll(t => t.Mode == mode && t.SubDrawingMode == subDrawingMode);
    }
}
