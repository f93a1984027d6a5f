/*
 * Flags shared by visibility converters: Reverse inverts the test, and Collapse chooses Collapsed
 * over Hidden.
 */
using System.Windows;

namespace JalveTo.WPF.Converters
{
    public abstract class VisibilityConverter
    {
        public bool Reverse { get; set; }
        public bool Collapse { get; set; } = true;
    }
}
