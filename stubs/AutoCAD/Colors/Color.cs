// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Colors): colours by layer, by block, by index (ACI) or true colour.
using System;

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByColor = 194, ByBlock = 193, ByLayer = 192, ByAci = 195, ByPen = 196, Foreground = 197, LayerOff = 198, LayerFrozen = 199, None = 200 }

    public sealed class Color
    {
        // The standard colours 1..9 of the AutoCAD colour index; other indexes are spread over the hue circle.
        private static readonly int[] aci = { 0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };

        private ColorMethod _method;
        private short _index;
        private int _rgb;

        public Color() { }

        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex) => new Color { _method = colorMethod, _index = colorIndex, _rgb = Aci(colorIndex) };
        public static Color FromRgb(byte red, byte green, byte blue) => new Color { _method = ColorMethod.ByColor, _index = -1, _rgb = (red << 16) | (green << 8) | blue };
        public static Color FromColor(System.Drawing.Color color) => FromRgb(color.R, color.G, color.B);
        public static Color FromDictionaryName(string name) => FromColor(System.Drawing.Color.FromName(name));

        private static int Aci(short index)
        {
            if (index >= 0 && index < aci.Length) return aci[index];
            if (index >= 250 && index <= 255) { int g = 51 + (index - 250) * 40; return (g << 16) | (g << 8) | g; }
            var c = new System.Drawing.Color();
            double hue = (index - 10) / 240.0 * 360;
            // Indexes 10 to 249 become fully saturated hues here. AutoCAD's palette varies
            // lightness and saturation across them.
            int hi = (int)(hue / 60) % 6; double f = hue / 60 - Math.Floor(hue / 60);
            int v = 255, p = 0, q = (int)(255 * (1 - f)), t = (int)(255 * f);
            int r, gg, b;
            switch (hi) { case 0: r = v; gg = t; b = p; break; case 1: r = q; gg = v; b = p; break; case 2: r = p; gg = v; b = t; break; case 3: r = p; gg = q; b = v; break; case 4: r = t; gg = p; b = v; break; default: r = v; gg = p; b = q; break; }
            return (r << 16) | (gg << 8) | b;
        }

        public ColorMethod ColorMethod => _method;
        public short ColorIndex => _method == ColorMethod.ByLayer ? (short)256 : _method == ColorMethod.ByBlock ? (short)0 : _index;
        public byte Red => (byte)(_rgb >> 16);
        public byte Green => (byte)(_rgb >> 8);
        public byte Blue => (byte)_rgb;
        public System.Drawing.Color ColorValue => System.Drawing.Color.FromArgb(Red, Green, Blue);
        public bool IsByLayer => _method == ColorMethod.ByLayer;
        public bool IsByBlock => _method == ColorMethod.ByBlock;
        public bool IsByAci => _method == ColorMethod.ByAci;
        public bool IsByColor => _method == ColorMethod.ByColor;
        public string ColorName => ToString();
        public string ColorNameForDisplay => ToString();
        /// <summary>
        /// Always empty here. AutoCAD gives the colour book's name for a colour taken from a book.
        /// </summary>
        public string BookName => string.Empty;

        public override string ToString() => IsByLayer ? "BYLAYER" : IsByBlock ? "BYBLOCK" : IsByAci ? _index.ToString() : $"{Red},{Green},{Blue}";
        public override bool Equals(object obj) => obj is Color c && c._method == _method && c._index == _index && c._rgb == _rgb;
        public override int GetHashCode() => _rgb ^ _index;
    }

    public struct EntityColor
    {
        private readonly int _rgb;
        public EntityColor(byte red, byte green, byte blue) { _rgb = (red << 16) | (green << 8) | blue; }
        public byte Red => (byte)(_rgb >> 16);
        public byte Green => (byte)(_rgb >> 8);
        public byte Blue => (byte)_rgb;

        /// <summary>The packed RGB (0xRRGGBB) of a colour index.</summary>
        public static int LookUpRgb(byte colorIndex)
        {
            var c = Color.FromColorIndex(ColorMethod.ByAci, colorIndex);
            return (c.Red << 16) | (c.Green << 8) | c.Blue;
        }
    }
}
