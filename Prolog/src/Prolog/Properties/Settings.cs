/*
 * User-scoped settings kept between runs by ApplicationSettingsBase: each property reads and
 * writes the indexer under its own name and starts from the string in its DefaultSettingValue,
 * converted to the property's type. One shared instance, Default, serves the program; changed
 * values persist only when Save is called, as Updater does after a successful check.
 */
using System.Configuration;

namespace Prolog.Properties
{
    /// <summary>
    /// The user's settings, kept between runs.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// The synchronized wrapper lets the one shared instance be used from more than one thread.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Each indexer key must equal its property name exactly; a key with no matching property
        /// makes the indexer throw.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("System")]
        public string Theme { get { return (string)this["Theme"]; } set { this["Theme"] = value; } }

        /// <summary>
        /// Time of the last update check, in ticks.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public long LastUpdateCheck { get { return (long)this["LastUpdateCheck"]; } set { this["LastUpdateCheck"] = value; } }

        /// <summary>
        /// Days between automatic update checks; negative turns them off.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("7")]
        public int UpdateCheckInterval { get { return (int)this["UpdateCheckInterval"]; } set { this["UpdateCheckInterval"] = value; } }

        /// <summary>
        /// Folder or http(s) address that holds PrologUpdates.xml and the installer.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string UpdateLocation { get { return (string)this["UpdateLocation"]; } set { this["UpdateLocation"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool MonEnabled { get { return (bool)this["MonEnabled"]; } set { this["MonEnabled"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string NodesActiveLayout { get { return (string)this["NodesActiveLayout"]; } set { this["NodesActiveLayout"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastDirectReadBusType { get { return (string)this["LastDirectReadBusType"]; } set { this["LastDirectReadBusType"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastDirectReadPort { get { return (string)this["LastDirectReadPort"]; } set { this["LastDirectReadPort"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int LastDirectReadBaudRate { get { return (int)this["LastDirectReadBaudRate"]; } set { this["LastDirectReadBaudRate"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastDirectReadDataset { get { return (string)this["LastDirectReadDataset"]; } set { this["LastDirectReadDataset"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public long LastMonNotify { get { return (long)this["LastMonNotify"]; } set { this["LastMonNotify"] = value; } }

        /// <summary>
        /// Comma-separated names of modems that polling must not use.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ExcludedModems { get { return (string)this["ExcludedModems"]; } set { this["ExcludedModems"] = value; } }
    }
}
