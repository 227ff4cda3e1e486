/*
 * Holds process-wide paths and settings: bundled data sits under the executable's folder, while
 * the main database, logs and comm log live under a fixed subfolder of the ProgramData directory.
 */
using System.IO;
using System;
using Prolog.Properties;
using System.Security.Cryptography;

namespace Prolog
{
    public class Globals
    {
        //directories
        public static string exeDir = AppDomain.CurrentDomain.BaseDirectory;
        public static string miscDataDir = Path.Combine(exeDir, "Data");
        public static string frHelpFile = Path.Combine(miscDataDir, "FRNetUserManual-ru.pdf");
        public static string appDataDir = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Galsanor", "PrologNET");

        public const string UserSettingsFilename = "user.config";

        public const string MainDbFilename = "prolog.db3";

        /// <summary>
        /// These are properties, not fields, so they are recomputed from appDataDir on every read
        /// and follow any later change to it.
        /// </summary>
        public static string logDir { get { return Path.Combine(appDataDir, "Logs"); } }
        public static string dbFilename { get { return Path.Combine(appDataDir, MainDbFilename); } }
        public static string commLogDbFilename { get { return Path.Combine(logDir, "commLog.db3"); } }
        /// <summary>
        /// Follows appDataDir like the property paths, so /DataDir moves the comm log with the data.
        /// </summary>
        public static string commLogConnectionString { get { return GetConnectionString(commLogDbFilename, false); } }

        public static string GetConnectionString(string dbFile, bool failIfMissing) {
            // The bool prints as True or False, e.g. ("x.db3", false) gives "Data Source=x.db3;
            // Foreign keys=true; FailIfMissing=False;".
            return string.Format("Data Source={0}; Foreign keys=true; FailIfMissing={1};", dbFile, failIfMissing);
        }

        /// <summary>
        /// A mutable static set to 900 seconds, i.e. 15 minutes.
        /// </summary>
        public static int ALLOWED_CLOCK_DIFF_SEC = 900;
        public static string NewNodesCltName = "Новые";
    }
}
