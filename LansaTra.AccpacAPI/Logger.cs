using System;
using System.Diagnostics;
using System.IO;

namespace LansaTra.AccpacAPI
{
    /// <summary>
    /// Writes error lines to the trace listeners and appends them to a log file in the user's
    /// temporary folder. Logging never throws, so a failure to log cannot stop the caller.
    /// </summary>
    public static class Logger
    {
        private static object syncRoot = new Object();

        public static string LogFilePath
        {
            get
            {
                return Path.Combine(Path.GetTempPath(), "LansaTra.AccpacAPI.log");
            }
        }

        public static void LogError(string message)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ERROR " + message;
            try
            {
                Trace.WriteLine(line);
                lock (syncRoot)
                {
                    File.AppendAllText(Logger.LogFilePath, line + Environment.NewLine);
                }
            }
            catch
            {
                // Nowhere left to report the failure.
            }
        }
    }
}
