/*
 * Provides the command-line prompts used by the offset command: picking a TIN surface, reading a
 * remembered offset value, and writing tagged editor messages.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using System.Windows.Input;

namespace SurfaceOffset.Helpers
{
    public class CivilHelper
    {
        /// <summary>
        /// Returns ObjectId.Null when the selection is cancelled or empty. When several surfaces
        /// are picked, the loop keeps overwriting the id, so the last selected object wins.
        /// </summary>
        public static ObjectId GetSurfaceBySelection()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            PromptSelectionOptions PSO = new PromptSelectionOptions();
            PSO.MessageForAdding = "\nSelect Tin Surface: ";
            PromptSelectionResult res = doc.Editor.GetSelection(PSO, GetSelectionFilter());
            ObjectId SurfaceID = ObjectId.Null;

            if (res.Status == PromptStatus.OK)
            {
                SelectionSet objSet = res.Value;
                Mouse.OverrideCursor = Cursors.Wait;

                foreach (SelectedObject TextStyle in objSet)
                {
                    if (!(TextStyle == null))
                    {
                        try
                        {
                            SurfaceID = TextStyle.ObjectId;
                        }
                        catch { }
                    }
                }
                Mouse.OverrideCursor = Cursors.Arrow;
            }

            return SurfaceID;
        }

        /// <summary>
        /// Restricts the selection to entities whose DXF type is AECC_TIN_SURFACE.
        /// </summary>
        private static SelectionFilter GetSelectionFilter()
        {
            return new SelectionFilter(new TypedValue[]{

                new TypedValue((int)DxfCode.Operator, "<OR"),
                new TypedValue((int)DxfCode.Start, "AECC_TIN_SURFACE"),
                new TypedValue((int)DxfCode.Operator, "OR>"),

            });
        }

        /// <summary>
        /// Offers the saved value as the default, and pressing Enter accepts it. The prompt rejects
        /// zero and negative numbers. Cancelling returns NaN without saving anything. Any accepted
        /// value is saved to user settings, so it becomes the next default.
        /// </summary>
        public static double GetOffsetValueFromUser()
        {
            double value = double.NaN;
            var doc = Application.DocumentManager.MdiActiveDocument;
            PromptDoubleOptions pdo = new PromptDoubleOptions("\nEnter the offset value");

            pdo.DefaultValue = Properties.Settings.Default.OffsetValue;
            pdo.UseDefaultValue = true;
            pdo.AllowZero = false;
            pdo.AllowNegative = false;
            pdo.AllowNone = true;

            PromptDoubleResult pdr = doc.Editor.GetDouble(pdo);
            if (pdr.Status == PromptStatus.None)
                value = pdo.DefaultValue;
            else if (pdr.Status == PromptStatus.OK)
                value = pdr.Value;
            else
                return value;

            Properties.Settings.Default.OffsetValue = value;
            Properties.Settings.Default.Save();

            return value;
        }

        /// <summary>
        /// Writes a line of the form "MethodName: Message" to the active document's command line.
        /// </summary>
        public static void ShowMessage(string MethodName, string Message)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            doc.Editor.WriteMessage("\n{0}: {1}", MethodName, Message);
        }
    }
}
