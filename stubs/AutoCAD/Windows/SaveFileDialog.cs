// Stand-in for AutoCAD's file dialog (Autodesk.AutoCAD.Windows.SaveFileDialog): shown as a Windows Forms dialog.
namespace Autodesk.AutoCAD.Windows
{
    public class SaveFileDialog
    {
        public enum SaveFileDialogFlags { NoFlags = 0, DoNotTransferRemoteFiles = 1, DefaultIsFolder = 2, AllowAnyExtension = 4, ForceDefaultFolder = 8, NoUrls = 16, SearchPath = 32 }

        private readonly System.Windows.Forms.SaveFileDialog _dialog;

        /// <summary>
        /// The dialog name and the flags are ignored here, whereas AutoCAD applies the flags to its
        /// dialog.
        /// </summary>
        public SaveFileDialog(string title, string defaultName, string extension, string dialogName, SaveFileDialogFlags flags)
        {
            _dialog = new System.Windows.Forms.SaveFileDialog { Title = title, FileName = defaultName, DefaultExt = extension, Filter = extension + "|*." + extension };
        }

        public string Filename => _dialog.FileName;
        public System.Windows.Forms.DialogResult ShowDialog() => _dialog.ShowDialog();
    }
}
