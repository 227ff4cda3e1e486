/*
 * Starts and runs the desktop application and holds its process-wide state. Main checks the
 * command line, keeps a second copy from running through a named event, applies the theme, shows a
 * splash screen on its own thread, sets up logging, may check for updates, opens or creates the
 * database, starts the device-polling MonitorService and then blocks in the main form's message
 * loop. The splash, message-box, monitor and theme helpers are shared through static fields that
 * other forms call during and after startup. Order matters: the theme must be set before logging
 * is configured, and monSvc must exist before startMon or stopMon run.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

using DevExpress.LookAndFeel;

using DbServices;

using NLog;
using NLog.Conditions;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using NLog.Windows.Forms;

using Galsanor.Utils;
using Galsanor.WinUtils;
using Galsanor.WinUtils.Themes;

using Prolog.MdbImport;
using Prolog.Monitor;

namespace Prolog
{
    static class PrologMain
    {
        

        /// <summary>
        /// Named event shared across sessions; a second launch sets it and exits, and it is closed
        /// before a restart so the new process can create it again.
        /// </summary>
        internal static EventWaitHandle prologGlobalFlag;
        static Logger logger;

        public static MonitorService monSvc { get; private set; }
        internal static MonForm monForm;
        static MainForm mainForm;

        internal static SplashForm splashForm = null;

        const string OPTION_DATADIR = @"/DataDir=";
        const string OPTION_ATTACH_DEBUGGER = @"/AttachDebugger";
        public const string prologGlobalEventName = @"Global\Galsanor.Prolog_NET_running";

        private static Mutex globalInstallerLockMutex = null;



        /// <summary>
        /// Runs the splash form on a separate STA background thread with its own message loop, so
        /// it keeps repainting while Main does slow work and never keeps the process alive. Under a
        /// debugger no splash is made, so splashForm stays null and every splash helper does
        /// nothing.
        /// </summary>
        private static void showSplash()
        {
            if (Debugger.IsAttached)
                return;
            splashForm = new SplashForm();
            Thread splashThread = new Thread(() =>
            {
                Application.Run(splashForm);
            });
            splashThread.SetApartmentState(ApartmentState.STA);
            splashThread.IsBackground = true;
            splashThread.Start();
        }

        /// <summary>
        /// Any exception is swallowed, because the splash thread may close the form between the
        /// check and the call; a splash text is never worth stopping startup for.
        /// </summary>
        internal static void SetSplashMsg(string msgText)
        {
            try
            {
                if ((splashForm == null) || splashForm.IsDisposed || splashForm.Disposing)
                    return;
                splashForm.setLoadingStateMsg(msgText);
            }
            catch { }
        }

        /// <summary>
        /// Close is marshalled with Invoke to the splash thread that owns the form. splashForm is
        /// cleared even if closing failed, so later SetSplashMsg and MessageBoxAtInit calls stop
        /// using it.
        /// </summary>
        internal static void hideSplash()
        {
            if (Debugger.IsAttached)
                return;
            try
            {
                if (splashForm != null && (!splashForm.Disposing && !splashForm.IsDisposed))
                    splashForm.Invoke(new Action(() => { splashForm.Close(); }));
            }
            catch (Exception) { }
            splashForm = null;
        }

        delegate DialogResult MessageBoxShowerDelegate(Form parentForm, string msg, MessageBoxButtons btns, MessageBoxIcon icon);

        private static DialogResult MessageBoxShowModal(Form parentForm, string msg, MessageBoxButtons btns, MessageBoxIcon icon)
        {
            return MessageBox.Show(parentForm, msg, Application.ProductName, btns, icon);
        }

        /// <summary>
        /// Picks the live splash form as owner first, then the main form, so the message box
        /// appears above whatever window is visible during startup. Invoke runs the box on the
        /// owner's UI thread and returns the boxed DialogResult, which is unboxed here; with no
        /// live owner the box is shown unowned on the calling thread.
        /// </summary>
        public static DialogResult MessageBoxAtInit(string msg, MessageBoxButtons btns, MessageBoxIcon icon)
        {
            Form ownerForm = null;
            if ((splashForm != null) && (!splashForm.Disposing && !splashForm.IsDisposed))
                ownerForm = splashForm;
            else if ((mainForm != null) && (!mainForm.Disposing && !mainForm.IsDisposed))
                ownerForm = mainForm;
            if (ownerForm != null)
                return (DialogResult)ownerForm.Invoke(new MessageBoxShowerDelegate(MessageBoxShowModal), ownerForm, msg, btns, icon);
            else
                return MessageBox.Show(msg, Application.ProductName, btns, icon);
        }

        static void _testUpdates()
        {
            var ui = new UpdateInfo(@"c:\galsanor\Prolog.net\Install\", null);
            using (var fs = File.Create(@"c:\temp\PrologUpdates.xml"))
            {
                ui.SaveToFile(fs.Name);
                fs.Seek(0, SeekOrigin.Begin);
                UpdateInfo.Load(fs);
            }
        }

        /// <summary>
        /// Returns false when startup must stop, either because a one-off command finished or
        /// because an option was bad or cancelled. Arguments that match no option are skipped.
        /// </summary>
        static bool processArgs(string[] args)
        {
            foreach (string arg in args)
            {
                if (arg.Equals("/MakeUpdateInfo", StringComparison.OrdinalIgnoreCase))
                {
                    // The option must come with exactly one other argument, taken as args[1], the
                    // distribution folder; for example "/MakeUpdateInfo D:\dist" writes
                    // D:\dist\PrologUpdates.xml.
                    if (args.Length == 2)
                    {
                        try
                        {
                            var distrDir = args[1];
                            var ui = new UpdateInfo(distrDir, null);
                            ui.SaveToFile(Path.Combine(distrDir, "PrologUpdates.xml"));
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show($"Ошибка создания файла c информацией об обновлении: {ex.Message}", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                    }
                    else
                        MessageBox.Show("некорректные аргументы");
                    // Whether or not the file was written, the application does not start after
                    // this command.
                    return false;
                }
                else if (arg.StartsWith(OPTION_DATADIR, StringComparison.OrdinalIgnoreCase))
                {
                    // The path is everything after the first '=', so "/DataDir=C:\a=b" gives "C:\a=b".
                    var split = arg.Split(new[] { '=' }, 2);
                    if (split.Length != 2)
                    {
                        MessageBox.Show("некорректный формат опции командной строки", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return false;
                    }
                    var path = split[1];
                    // A missing folder is not an error yet: the user may pick another one, and
                    // cancelling the dialog stops startup.
                    if (!Directory.Exists(path))
                    {
                        using (var dlg = new FolderBrowserDialog())
                        {
                            dlg.ShowNewFolderButton = false;
                            if (dlg.ShowDialog() != DialogResult.OK)
                                return false;
                            path = dlg.SelectedPath;
                        }
                    }
                    // The folder is accepted only if it holds the main database file; then it
                    // replaces the default data folder and dataDirOverride records that.
                    if (File.Exists(Path.Combine(path, Globals.MainDbFilename)))
                    {
                        Globals.appDataDir = path;
                        dataDirOverride = true;
                    }
                    else
                    {
                        MessageBox.Show($"Папка '{path}' не содержит файлы данных программы ПРОЛОГ", 
                            Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return false;
                    }
                }
                else if (arg.Equals(OPTION_ATTACH_DEBUGGER, StringComparison.OrdinalIgnoreCase))
                {
                }
            }
            return true;
        }

        /// <summary>
        /// True only when the database file did not exist at startup and was created empty; that is
        /// also when the example import runs.
        /// </summary>
        public static bool dbCreatedNew = false;

        [STAThread]
        static void Main(string[] args)
        {
            // The crash handlers are left out under a debugger so unhandled exceptions break into
            // it instead.
            if (!Debugger.IsAttached)
            {
                Application.ThreadException += ApplicationThreadException;
                AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Arguments are handled before the single-instance check, so /MakeUpdateInfo and a bad
            // /DataDir exit at once even while another copy is running.
            if (!processArgs(args)) return;

            bool isFirstInstance;
            prologGlobalFlag = SingletonApp.GetEvent(prologGlobalEventName, out isFirstInstance);
            // A later launch only sets the event the running copy created, then closes its handle
            // and ends.
            if (!isFirstInstance)
            {
                prologGlobalFlag.Set();
                prologGlobalFlag.Close();
                return;
            }
            initializeInstallMutex();
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");

            ThemeKind tk;
            // A missing or unknown saved theme name leaves Theme at its default of System.
            // SwitchTheme is called with false because the value was just read from the settings.
            if (Enum.TryParse<ThemeKind>(Properties.Settings.Default.Theme, true, out tk))
                PrologMain.Theme = tk;
            SwitchTheme(Theme, false);

            Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;

            // The splash is shown after the theme is applied and before logging is configured, so
            // the "Инициализация протоколирования..." message appears on it.
            showSplash();

            configureLogging();

            logger = LogManager.GetLogger(typeof(PrologMain).Name);
            logger.Info(">----- запуск приложения: {0} v{1} ----->", Path.GetFileName(Application.ExecutablePath), appVersion.ToString());

            DateTime lastCheckTime = new DateTime(Properties.Settings.Default.LastUpdateCheck);
            // A negative interval turns the automatic check off. LastUpdateCheck holds ticks; with
            // an interval of 7 and a last check 8 days ago, 8 > 7 and the check runs.
            if (Properties.Settings.Default.UpdateCheckInterval >= 0)
            {
                if ((DateTime.Now - lastCheckTime).TotalDays > Properties.Settings.Default.UpdateCheckInterval)
                {
                    logger.Info("Запуск автоматической проверки обновлений");
                    SetSplashMsg("Проверка обновлений ПО...");
                    try
                    {
                        Updater.CheckUpdate(true);
                        // When the updater has started an installer, this process ends without
                        // opening the database. Any error from the check is ignored and startup
                        // goes on.
                        if (Updater.InstallerLaunched)
                            return;
                    }
                    catch { }
                }
            }

            SetSplashMsg("Инициализация базы данных...");
            try
            {
                // A missing database file is created empty before Init, and the flag makes the
                // example import below run only on this first start.
                if (!File.Exists(Globals.dbFilename))
                {
                    DbService.Instance.CreateEmptyDatabase(Globals.dbFilename);
                    dbCreatedNew = true;
                }
                DbService.Instance.Init();
                if (dbCreatedNew)
                {
                    // first run - load some examples from external file
                    try
                    {
                        // A failed example import is only logged; the new, empty database is still
                        // used.
                        MDBImporter importer = new MDBImporter();
                        var path = Path.Combine(Globals.miscDataDir, "examples.mdb");
                        if (File.Exists(path))
                        {
                            var cts = new System.Threading.CancellationTokenSource();
                            importer.Import(path, DbService.Instance, cts.Token);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = $"Ошибка инициализации базы данных: {ex.Message}";
                logger.Fatal(ex, msg);
                PrologMain.MessageBoxAtInit(msg, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            SetSplashMsg("Запуск подсистемы опроса приборов...");
            // The service is always created, even when polling is disabled, because startMon,
            // stopMon and the final Dispose use it.
            monSvc = new MonitorService();
            if (Properties.Settings.Default.MonEnabled)
                startMon();

            logger.Trace("Application.Run(MainForm)");
            SetSplashMsg("Инициалиазация основного интерфейса...");
            // mainForm is assigned before the message loop starts, so MessageBoxAtInit and the
            // monitor helpers can reach it. Run blocks until the main form closes, and only then
            // is the monitor service disposed.
            Application.Run(mainForm = new MainForm());

            monSvc.Dispose();
            logger.Info("<----- штатное завершение <-----");
            logger.Info("");
        }

        /// <summary>
        /// Sets the same named event a second launch sets, but only once the main form exists.
        /// </summary>
        internal static void showMainForm()
        {
            if (mainForm != null)
                prologGlobalFlag.Set();
        }

        /// <summary>
        /// The forms are told about a state change only when the service was actually started;
        /// stopMon refreshes them every time, even if nothing was running or monSvc is still null.
        /// </summary>
        internal static void startMon()
        {
            if (!monSvc.IsRunning)
            {
                monSvc.Start();
                mainForm?.monitorStateChanged();
                monForm?.monitorStateChanged();
            }
        }

        internal static void stopMon()
        {
            if ((monSvc != null) && monSvc.IsRunning)
                monSvc.Stop();
            mainForm?.monitorStateChanged();
            monForm?.monitorStateChanged();
        }

        /// <summary>
        /// When no live monitor form exists, the main form is asked to create and show one;
        /// otherwise the existing form is brought up with ShowEx.
        /// </summary>
        internal static void showMonForm()
        {
            if ((monForm == null) || monForm.IsDisposed)
                mainForm.ShowMonitorForm();
            else
                monForm.ShowEx();
        }

        internal static AutoResetEvent monFormReady = new AutoResetEvent(false);

        public static string nlogFileName { get; private set; }

        /// <summary>
        /// Configuration is assigned to LogManager first and filled in afterwards, so
        /// ReconfigExistingLoggers at the end is what applies the targets and rules to loggers
        /// already created.
        /// </summary>
        static void configureLogging()
        {
            SetSplashMsg("Инициализация протоколирования...");
            // Configure common logger
            string baseName = Assembly.GetExecutingAssembly()
              .GetCustomAttribute<AssemblyTitleAttribute>().Title;

            if (string.IsNullOrEmpty(baseName))
                baseName = Assembly.GetExecutingAssembly().GetName().Name;

            var config = new LoggingConfiguration();
            LogManager.Configuration = config;

            var logTarget = new NLog.Targets.FileTarget();
            // File writes are batched: events are held until 128 are queued or 1000 ms pass,
            // whichever comes first.
            var bufferedLogTarget = new NLog.Targets.Wrappers.BufferingTargetWrapper(logTarget)
            {
                BufferSize = 128,
                FlushTimeout = 1000,
            };
            config.AddTarget("prolog_logfile", bufferedLogTarget);

            // With title "Prolog" on machine "PC1" the log is Prolog_PC1.log in Globals.logDir,
            // and each month's archive gets a two-digit number, such as Prolog_PC1_01.log.
            string baseLogFilename = Path.Combine(Globals.logDir, baseName + "_" + Environment.MachineName);
            nlogFileName = baseLogFilename + ".log";
            logTarget.FileName = nlogFileName;
            logTarget.Layout = new SimpleLayout(
                "${date:format=dd.MM.yyyy HH\\:mm\\:ss.fff}|${level}|${logger}|${message}|${exception:format=ToString,StackTrace}");
            logTarget.ArchiveEvery = FileArchivePeriod.Month;
            logTarget.ArchiveFileName = baseLogFilename + "_{##}.log";

            // Writes into the rtbLog control of a form named LogForm. Because the target may not
            // create that form itself, retention of all messages keeps lines logged before the
            // form exists; at most 10000 lines are shown.
            RichTextBoxTarget rtb = new RichTextBoxTarget();
            rtb.Layout = @"${date:format=HH\:mm\:ss.f} ${level:uppercase=true} ${message} ${exception:format=message}";
            rtb.AutoScroll = true;
            rtb.MaxLines = 10000;
            rtb.ControlName = "rtbLog";
            rtb.FormName = "LogForm";
            rtb.UseDefaultRowColoringRules = true;
            rtb.AllowAccessoryFormCreation = false;
            rtb.MessageRetention = RichTextBoxTargetMessageRetentionStrategy.All;
            rtb.SupportLinks = true;
            try
            {
                // The colours are chosen by the theme in effect now, so a later SwitchTheme does
                // not recolour the log view. If parsing a condition fails, the rules added so far
                // are kept and logging goes on.
                if (DarkTheme)
                {
                    rtb.RowColoringRules.Add(new RichTextBoxRowColoringRule
                    {
                        Condition = ConditionParser.ParseExpression(string.Format("level==LogLevel.{0}", LogLevel.Info)),
                        FontColor = "White",
                    });
                    rtb.RowColoringRules.Add(new RichTextBoxRowColoringRule
                    {
                        Condition = ConditionParser.ParseExpression(string.Format("level==LogLevel.{0}", LogLevel.Warn)),
                        FontColor = "Yellow",
                    });
                }
                else
                {
                    rtb.RowColoringRules.Add(new RichTextBoxRowColoringRule
                    {
                        Condition = ConditionParser.ParseExpression(string.Format("level==LogLevel.{0}", LogLevel.Warn)),
                        FontColor = "Black",
                        BackgroundColor = "Yellow"
                    });
                }
            }
            catch { }

            config.AddTarget("RTB", rtb);

            // Configure comm history logger

            var commHistoryTarget = new DatabaseTarget();

            commHistoryTarget.ConnectionString = Globals.commLogConnectionString;
            commHistoryTarget.DBProvider = "System.Data.SQLite";
            commHistoryTarget.CommandText = "insert into CommLog(nodeId, pollId, ts, level, message, extInfo) values(@nodeId, @pollId, @ts, @level, @message, @extInfo);";
            commHistoryTarget.Parameters.Add(new DatabaseParameterInfo("@nodeId", new SimpleLayout("${event-properties:item=nodeId}")));
            commHistoryTarget.Parameters.Add(new DatabaseParameterInfo("@pollId", new SimpleLayout("${event-properties:item=pollId}")));
            commHistoryTarget.Parameters.Add(new DatabaseParameterInfo("@ts", new SimpleLayout("${date:format=yyyy-MM-dd HH\\:mm\\:ss.fff}")));
            commHistoryTarget.Parameters.Add(new DatabaseParameterInfo("@level", new SimpleLayout("${level}")));
            commHistoryTarget.Parameters.Add(new DatabaseParameterInfo("@message", new SimpleLayout("${message}")));
            commHistoryTarget.Parameters.Add(new DatabaseParameterInfo("@extInfo", new SimpleLayout("${event-properties:item=extInfo}")));

            LogLevel minMonitorTaskLogLevel = LogLevel.Info;

            LoggingRule commHistoryRule = new LoggingRule("MonitorTask", minMonitorTaskLogLevel, commHistoryTarget);
            // Final stops MonitorTask events at Info and above once they are stored here, so they
            // never reach the "*" file rule added later. This works only because this rule is
            // added before that rule.
            commHistoryRule.Final = true;

            // These rules are not final, so the named loggers' events appear in the log window and
            // also fall through to the file rule.
            config.LoggingRules.Add(new LoggingRule("ManualReader", LogLevel.Info, rtb));
            config.LoggingRules.Add(new LoggingRule("Updater", LogLevel.Info, rtb));
            config.LoggingRules.Add(new LoggingRule("LiveTagsForm", LogLevel.Info, rtb));
            config.LoggingRules.Add(new LoggingRule("ADSFileLoaderForm", LogLevel.Info, rtb));
            config.LoggingRules.Add(new LoggingRule("MDBImporter", LogLevel.Info, rtb));
            config.LoggingRules.Add(commHistoryRule);
            config.LoggingRules.Add(new LoggingRule("*", LogLevel.Info, bufferedLogTarget));

            LogManager.ReconfigExistingLoggers();
        }

        public static bool DarkTheme { get; private set; }

        internal static void SwitchTheme(ThemeKind tk, bool rememberSetting)
        {
            Theme = tk;
            // System means following the operating system: the dark skin is used only when the
            // reported system theme is Dark.
            DarkTheme = (tk == ThemeKind.Dark) || ((tk == ThemeKind.System) && (ThemeSupport.GetSystemTheme() == ThemeKind.Dark));
            if (DarkTheme)
            {
                UserLookAndFeel.Default.SetSkinStyle("Basic", "Pine Dark");
            }
            else
            {
                UserLookAndFeel.Default.SetSkinStyle("Basic", "DefaultSkinPalette");
            }
            ThemeSupport.SetAppTheme(tk);
            // Saving is optional so that startup can apply the stored theme without writing it
            // back.
            if (rememberSetting)
            {
                Properties.Settings.Default.Theme = Theme.ToString();
                Properties.Settings.Default.Save();
            }
        }

        public static ThemeKind Theme { get; private set; } = ThemeKind.System;

        internal static bool appClosing = false;

        /// <summary>
        /// Polling is stopped first, and appClosing is set only afterwards.
        /// </summary>
        internal static void exitAll()
        {
            stopMon();
            appClosing = true;
        }

        public static bool dataDirOverride { get; private set; } = false;

        /// <summary>
        /// Starts a new copy of this executable with /DataDir pointing at the given folder, then
        /// ends this one; for D:\data\ the argument becomes "/DataDir=D:\data\\" in quotes.
        /// </summary>
        internal static void RestartWithAnotherDB(string pathToDb3)
        {
            var psi = new ProcessStartInfo();
            // Quoted so that a path with spaces stays one argument; a trailing backslash is doubled
            // so that it does not escape the closing quote.
            psi.Arguments = "\"" + OPTION_DATADIR + pathToDb3 + (pathToDb3.EndsWith("\\") ? "\\\"" : "\"");
            if (Debugger.IsAttached)
                psi.Arguments += " " + OPTION_ATTACH_DEBUGGER;
            psi.FileName = Application.ExecutablePath;
            // The event handle is released before the new process starts, since a process that
            // does not find itself the first instance exits at once.
            prologGlobalFlag.Close();
            Process.Start(psi);
            Application.Exit();
        }

        /// <summary>
        /// Logs the exception, reports it and ends the process with exit code 0. logger may still
        /// be null if the crash happens before logging is set up, and a failure while logging is
        /// ignored so the report still runs.
        /// </summary>
        static void CurrentDomainOnUnhandledException(
                        object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            hideSplash();
            var ex = (Exception)unhandledExceptionEventArgs.ExceptionObject;
            try
            {
                logger?.Fatal(ex,
                    "CurrentDomain.UnhandledException" + ex.StackTrace);
            }
            catch { }
            CrashReporter.ReportCrash(ex, logger);
            Environment.Exit(0);
        }

        /// <summary>
        /// Unlike the app-domain handler, this one does not end the process: after logging and
        /// reporting, the message loop goes on.
        /// </summary>
        static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            hideSplash();
            try
            {
                logger?.Fatal(e.Exception,
                    "unhandled Application.ThreadException" + e.Exception.StackTrace);
            }
            catch { }
            CrashReporter.ReportCrash(e.Exception, logger);
        }

        /// <summary>
        /// Creates a named global mutex that processes under any account may open, and asks to own
        /// it at once. The thread owns it only if this call created it; the static field keeps the
        /// object alive for the rest of the process.
        /// </summary>
        static void initializeInstallMutex()
        {
            MutexSecurity secMutex = new MutexSecurity();
            var mutexAllowRule =
                new MutexAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    MutexRights.FullControl,
                    AccessControlType.Allow);
            secMutex.SetAccessRule(mutexAllowRule);

            bool createdNew;
            globalInstallerLockMutex = new Mutex(true, @"Global\PrologNetInstallerLock", out createdNew, secMutex);
        }

        public static System.Drawing.Icon appIcon = Properties.Resources.mainIcon;
    }
}
