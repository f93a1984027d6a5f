using System;
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace AutoCAD.Extensions.NLog
{
    public static class ConfigureExtensions
    {
        /// <summary>
        /// The add-in's log factory: from nlog.config beside its assembly when there is one, else writing
        /// to a log file named after the assembly in the suite's folder of the user's application data.
        /// </summary>
        public static LogFactory CreateLogFactory(Type addinType)
        {
            var assembly = addinType.Assembly;
            var factory = new LogFactory();
            var nlogConfig = Path.Combine(Path.GetDirectoryName(assembly.Location), "nlog.config");
            if (File.Exists(nlogConfig))
                return factory.LoadConfiguration(nlogConfig);

            var configuration = new LoggingConfiguration(factory);
            var file = new FileTarget("file")
            {
                FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AutoCAD.Extensions", "Logs", assembly.GetName().Name + ".log"),
            };
            configuration.AddRule(LogLevel.Info, LogLevel.Fatal, file);
            factory.Configuration = configuration;
            return factory;
        }
    }
}
