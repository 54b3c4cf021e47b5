using System.Configuration;

namespace OCUpdater.Properties
{
    /// <summary>
    /// The updater's application settings (applicationSettings in OCUpdater.exe.config).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("sql")]
        public string SQLFolder
        {
            get { return (string)this["SQLFolder"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("DB/OrderController.db")]
        public string DBFilePath
        {
            get { return (string)this["DBFilePath"]; }
        }

        /// <summary> The database version the update must reach. </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("1")]
        public int UpdateVersion
        {
            get { return (int)this["UpdateVersion"]; }
        }
    }
}
