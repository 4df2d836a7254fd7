/*
 * Sets up NLog once, on first use of Log.Instance. It adds a network viewer target, whose address
 * comes from a config setting, and a debugger-output target, and both take every logger at Trace
 * level and above.
 */
using System.Data.SqlClient;

namespace GDESPACHO.Servidor
{
    static class Log
    {
        static Log()
        {
            var target = new NLog.Targets.NLogViewerTarget
            {
                Name = "viewerTaget",
                Address = "${configsetting:item=Circus.GESDES.Log.Viewer}"
            };

            target.IncludeNLogData = false;

            var rule = new NLog.Config.LoggingRule("*", NLog.LogLevel.Trace, target);
            NLog.LogManager.Configuration.AddTarget("viewerTaget", target);
            NLog.LogManager.Configuration.LoggingRules.Add(rule);

            var target2 = new NLog.Targets.OutputDebugStringTarget
            {
                Name = "debugTarget",
                Layout = "[${level:uppercase=true}] ${logger} ${message}"
            };
            var rule2 = new NLog.Config.LoggingRule("*", NLog.LogLevel.Trace, target2);
            NLog.LogManager.Configuration.AddTarget("debugTarget", target2);
            NLog.LogManager.Configuration.LoggingRules.Add(rule2);


            // Needed so that loggers created before these rules were added also write to the new
            // targets.
            NLog.LogManager.ReconfigExistingLoggers();
            // Assigned last, so Instance is only available once both targets are registered.
            Instance = NLog.LogManager.GetCurrentClassLogger();
        }
        public static NLog.Logger Instance { get; private set; }
    }
}
