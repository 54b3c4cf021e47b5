using System.Configuration;

namespace PRIVARA.OrderController.Properties
{
    /// <summary>
    /// The order controller's own settings: the last image folder, the main window's size and the
    /// correction sample (per user), and how often the database is compacted.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RegistImagePath
        {
            get { return (string)this["RegistImagePath"]; }
            set { this["RegistImagePath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double WindowWidth
        {
            get { return (double)this["WindowWidth"]; }
            set { this["WindowWidth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double WindowHeight
        {
            get { return (double)this["WindowHeight"]; }
            set { this["WindowHeight"] = value; }
        }

        /// <summary> The image the correction presets are tried on. </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CorrectionSample
        {
            get { return (string)this["CorrectionSample"]; }
            set { this["CorrectionSample"] = value; }
        }

        /// <summary> The database is compacted on closing on every day of the year this divides. </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("7")]
        public int OptimizationIntervalDays
        {
            get { return (int)this["OptimizationIntervalDays"]; }
        }
    }
}
