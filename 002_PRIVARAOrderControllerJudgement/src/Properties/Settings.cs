/*
 * Holds two user-scoped doubles, read and written by name through the ApplicationSettingsBase
 * indexer. Changes persist only once Save is called.
 */
using System.Configuration;

namespace PRIVARA.OrderController.Judgement.Properties
{
    /// <summary>
    /// The judgement window's size, kept per user between runs (0 until first saved).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One synchronized instance, so reads and writes from several threads are serialized.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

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
    }
}
