using System;
using Autodesk.AutoCAD.ApplicationServices;
using NLog;

namespace AutoCAD.Extensions.ApplicationServices
{
    public static partial class DocumentExtensions
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Runs a command body; an exception is logged and written to the document's command line
        /// instead of escaping the command.
        /// </summary>
        public static void HandleException(this Document document, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Fehler im Befehl");
                document.Editor.WriteMessage("\nFehler: " + ex.Message + "\n");
            }
        }
    }
}
