/*
 * Bindable holder for the host, user name and password used to reach the web server. Every setter
 * goes through SetProperty, so bound views are notified of changes. Clear resets all three values,
 * and Copy takes them over from another model.
 */
using ZalriRenCommon.Serializable.Types;
using Prism.Mvvm;

namespace AlviRel.Models
{
    public class SettingsModel : BindableBase
    {
        private string _briefCamHost;
        private string _briefCamUser;
        private string _briefCamPassword;

        public SettingsModel()
        {
            // Every value starts as an empty string, not null, so the blank checks elsewhere treat
            // a new model as unconfigured.
            Clear();
        }
        public string BriefCamHost
        {
            get => _briefCamHost;
            set => SetProperty(ref _briefCamHost, value);
        }
        public string BriefCamUser
        {
            get => _briefCamUser;
            set => SetProperty(ref _briefCamUser, value);
        }
        public string BriefCamPassword
        {
            get => _briefCamPassword;
            set => SetProperty(ref _briefCamPassword, value);
        }

        public void Clear()
        {
            BriefCamHost = string.Empty;
            BriefCamUser = string.Empty;
            BriefCamPassword = string.Empty;
        }

        public void Copy(SettingsModel other)
        {
            // A null source leaves the current values untouched.
            if (other == null)
            {
                return;
            }

            BriefCamHost = other.BriefCamHost;
            BriefCamUser = other.BriefCamUser;
            BriefCamPassword = other.BriefCamPassword;
        }
    }
}
