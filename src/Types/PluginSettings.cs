/*
 * Serializable settings record holding the host, user, password and last visited URL; SettingsSvc
 * converts it to and from SettingsModel.
 */
namespace AlviRel.Types
{
    public class PluginSettings
    {
        public string BriefcamHost { get; set; }
        public string BriefcamUser { get; set; }
        public string BriefcamPassword { get; set; }
        public string BriefcamLastKnownUrl { get; set; }
    }
}
