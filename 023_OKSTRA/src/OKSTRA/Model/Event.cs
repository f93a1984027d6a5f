/*
 * Writes a message to the NLog logger named after its source. Error and Warning map to the
 * matching NLog levels, and Info or any other value is written as Info.
 */
using NLog;

namespace OKSTRA.Model
{
    /// <summary>The plug-in's event log (NLog): import and export errors by source.</summary>
    public static class Event
    {
        public enum Type
        {
            Info,
            Warning,
            Error
        }

        /// <summary>
        /// The logger is fetched by source name on every call, so messages are grouped under one
        /// logger per source.
        /// </summary>
        public static void Log(Type type, string source, string message)
        {
            var logger = LogManager.GetLogger(source);
            switch (type)
            {
                case Type.Error:
                    logger.Error(message);
                    break;
                case Type.Warning:
                    logger.Warn(message);
                    break;
                default:
                    logger.Info(message);
                    break;
            }
        }
    }
}
