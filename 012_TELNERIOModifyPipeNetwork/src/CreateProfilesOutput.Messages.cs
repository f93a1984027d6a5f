using System.Runtime.CompilerServices;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class CreateProfilesOutput
    {
        /// <summary>Shows the WPF message box. Kept in its own method so that the report methods that show it only on
        /// failure (GetReport, MergeExcelIntoOne) compile where WPF is absent (Mono).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowMessage(string text) => System.Windows.MessageBox.Show(text);
    }
}
