/*
 * Holds one shared NLog logger, fetched once under a fixed name.
 */
using NLog;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    internal static class Logger
    {
        public static NLog.ILogger Instance = LogManager.GetLogger("ZENRETIA.ForAutoCAD.UI");
    }
}
