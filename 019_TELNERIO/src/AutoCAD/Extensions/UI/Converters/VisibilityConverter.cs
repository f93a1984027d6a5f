/*
 * Shared switches: Collapse chooses Collapsed over Hidden, and Reverse inverts the test.
 */
using System.Windows;

namespace AutoCAD.Extensions.UI.Converters
{
    public abstract class VisibilityConverter
    {
        public bool Collapse { get; set; }
        public bool Reverse { get; set; }
    }
}
