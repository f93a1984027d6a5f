/*
 * Shows the plugin's warning and error message boxes, each with the shared window title and a text
 * taken from the resource strings, with any names or exception text filled into the resource
 * text's placeholders. Methods that ask the user something return the MessageBoxResult so the
 * caller can branch on it.
 */
using System.Windows;
using TurningSystems.Properties;

namespace TurningSystems.UI
{
    public static class MessageBoxes
    {
        public static void ShowNoEditableLayerFound()
        {
            MessageBox.Show(Resources.MsgNoEditableLayerFound, Resources.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowCannotCreateCorridor(System.Exception ex)
        {
            // Uses the exception's full ToString output, so the message includes the exception
            // type and stack trace, not just the message text.
            MessageBox.Show(string.Format(Resources.MsgCannotCreateCorridor, ex.ToString()), Resources.Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowAssemblyExists(string assemblyName)
        {
            MessageBox.Show(string.Format(Resources.MsgAssemblyExists, assemblyName), Resources.Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        internal static void ShowInvalidAssemblySetFile(string fileNameAssemblySet, string oldAssemblySetFile)
        {
            MessageBox.Show(string.Format(Resources.MsgInvalidAssemblySetFile, fileNameAssemblySet, oldAssemblySetFile), Resources.Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Yes, No and Cancel are all offered; the caller decides what each answer means.
        /// </summary>
        internal static MessageBoxResult ShowNotValidAlignment(string alignmentName)
        {
            return MessageBox.Show(string.Format(Resources.MsgNotValidTSAlignment, alignmentName), Resources.Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Error);
        }

        internal static MessageBoxResult ShowCannotFindRightSideAlignment(string name, string rightSideAlignmentName)
        {
            return MessageBox.Show(string.Format(Resources.MsgCannotFindRightSideAlignment, name, rightSideAlignmentName), Resources.Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Error);
        }

        /// <summary>
        /// Unlike the right-side variant, this only informs the user and returns nothing.
        /// </summary>
        internal static void ShowCannotFindSideAlignment(string aName)
        {
            MessageBox.Show(string.Format(Resources.MsgCannotFindSideAlignment, aName), Resources.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
