using System.Configuration;

namespace Zenvavan.TalvaVel.Tools.Setting.Properties
{
    /// <summary>
    /// The user's settings of the tools.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PathExport
        {
            get { return (string)this[nameof(PathExport)]; }
            set { this[nameof(PathExport)] = value; }
        }
    }
}
