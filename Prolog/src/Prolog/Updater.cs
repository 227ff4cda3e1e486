/*
 * Update check driven by PrologUpdates.xml, an XML-serialized UpdateInfo. The UpdateInfo(distrDir,
 * version) constructor describes a distribution folder and SaveToFile writes that file.
 * CheckUpdate downloads and reads it from Settings.UpdateLocation, records the check time and
 * compares its version with the running assembly's. When it is newer and the user agrees, it
 * downloads the installer to the temp folder and starts it. A manual check then exits the program,
 * while an automatic one only sets InstallerLaunched for the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using NLog;
using Prolog.Properties;

namespace Prolog
{
    /// <summary>
    /// What a distribution folder holds: the program's version and its installer (PrologUpdates.xml).
    /// </summary>
    public class UpdateInfo
    {
        /// <summary>
        /// Public fields and the parameterless constructor are what XmlSerializer needs to write
        /// and read this type.
        /// </summary>
        public string Version;
        public string Installer;
        public DateTime Published;

        public UpdateInfo() { }

        /// <summary>
        /// Describes distrDir: the newest *.msi or *.exe installer in it; the version is the given
        /// one, or else that of the Prolog.exe in the folder.
        /// </summary>
        public UpdateInfo(string distrDir, Version version)
        {
            // The installer is the most recently written .msi, or .exe other than Prolog.exe; none
            // throws FileNotFoundException.
            var installer = new DirectoryInfo(distrDir).GetFiles("*.*")
                .Where(f => f.Extension.Equals(".msi", StringComparison.OrdinalIgnoreCase) ||
                    (f.Extension.Equals(".exe", StringComparison.OrdinalIgnoreCase) && !f.Name.Equals("Prolog.exe", StringComparison.OrdinalIgnoreCase)))
                .OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
            if (installer == null)
                throw new FileNotFoundException("в папке нет установочного файла", distrDir);
            Installer = installer.Name;
            Published = installer.LastWriteTime;
            // Without a given version, the one of Prolog.exe in the folder is used, which throws
            // when that file is missing.
            Version = (version ?? AssemblyName.GetAssemblyName(Path.Combine(distrDir, "Prolog.exe")).Version).ToString();
        }

        public void SaveToFile(string path)
        {
            using (var fs = File.Create(path))
                new XmlSerializer(typeof(UpdateInfo)).Serialize(fs, this);
        }

        public static UpdateInfo Load(Stream s)
        {
            return (UpdateInfo)new XmlSerializer(typeof(UpdateInfo)).Deserialize(s);
        }
    }

    /// <summary>
    /// Compares the update location's PrologUpdates.xml (Settings.UpdateLocation: a folder or an
    /// http address) with the running version and offers to start the installer.
    /// </summary>
    public static class Updater
    {
        static Logger logger = LogManager.GetLogger("Updater");

        /// <summary>
        /// Set only after Process.Start has returned, so it means the installer process was
        /// started.
        /// </summary>
        public static bool InstallerLaunched { get; private set; }

        public static void CheckUpdate(bool automatic)
        {
            var location = Settings.Default.UpdateLocation;
            if (string.IsNullOrEmpty(location))
            {
                logger.Info("Адрес обновлений не задан");
                if (!automatic)
                    MessageBox.Show("Адрес обновлений не задан", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                UpdateInfo ui;
                using (var wc = new WebClient())
                using (var ms = new MemoryStream(wc.DownloadData(combine(location, "PrologUpdates.xml"))))
                    ui = UpdateInfo.Load(ms);
                // Stored only after the file was downloaded and parsed, so a failed check keeps
                // the previous time.
                Settings.Default.LastUpdateCheck = DateTime.Now.Ticks;
                Settings.Default.Save();

                var current = Assembly.GetExecutingAssembly().GetName().Version;
                if (new Version(ui.Version) <= current)
                {
                    logger.Info("Обновлений нет, установлена версия {0}", current);
                    if (!automatic)
                        MessageBox.Show($"Установлена последняя версия программы ({current})", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                logger.Info("Доступна версия {0}", ui.Version);
                if (MessageBox.Show($"Доступна новая версия программы {ui.Version} от {ui.Published:dd.MM.yyyy}. Установить?", Application.ProductName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;

                var installer = Path.Combine(Path.GetTempPath(), ui.Installer);
                using (var wc = new WebClient())
                    wc.DownloadFile(combine(location, ui.Installer), installer);
                Process.Start(installer);
                InstallerLaunched = true;
                logger.Info("Запущена установка версии {0}", ui.Version);
                // Only a manual check closes the program; after an automatic check the caller
                // decides, using InstallerLaunched.
                if (!automatic)
                {
                    PrologMain.exitAll();
                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Ошибка проверки обновлений: " + ex.Message);
                if (!automatic)
                    MessageBox.Show("Ошибка проверки обновлений: " + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        static Uri combine(string location, string file)
        {
            // The slash is added so the file resolves inside the location: a location ending in
            // /dist gives /dist/PrologUpdates.xml, while without the slash the file would replace
            // dist.
            return new Uri(new Uri(location.EndsWith("/") || location.EndsWith("\\") ? location : location + "/"), file);
        }
    }
}
