using System.Runtime.CompilerServices;

namespace RoadMarkings
{
    public partial class Autocad_Functions
    {
        /// <summary>Shows the WPF message box. Kept in its own method so that the drawing methods that show it only on
        /// failure (SetRechtsHochwert, RoadMarkingBlock.AddHatch) compile where WPF is absent (Mono).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowMessage(string text, string caption = null)
        {
            if (caption == null) System.Windows.MessageBox.Show(text);
            else System.Windows.MessageBox.Show(text, caption);
        }
    }
}
