using System.Windows;

namespace OKSTRA.Model.Utilities
{
    public static class Utilities
    {
        /// <summary>The sum of two thicknesses, side by side (indents of nested rows).</summary>
        public static Thickness Add(Thickness a, Thickness b)
            => new Thickness(a.Left + b.Left, a.Top + b.Top, a.Right + b.Right, a.Bottom + b.Bottom);
    }
}
