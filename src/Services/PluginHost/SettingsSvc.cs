/*
 * Reads and writes the connection settings using one of two stores. If a PluginSettings object was
 * passed in at construction, it is used; otherwise the IVxSdkSvc data store is used under
 * Const.SettingsId. LastKnownUrl is kept in memory and written into the JSON that
 * GetSerializedSettings produces. SaveSettingsModel only changes the passed-in object in memory
 * when that object exists.
 */
using System;
using System.Threading.Tasks;
using AlviRel.Models;
using AlviRel.Types;
using Newtonsoft.Json;
using NLog;
using ZalriRenCommon.Services.VxSdk;

namespace AlviRel.Services.PluginHost
{
    public class SettingsSvc : ISettingsSvc
    {
        private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();
        private readonly IVxSdkSvc _sdk;
        private PluginSettings _settings;

        public SettingsSvc(IVxSdkSvc sdk, PluginSettings settings)
        {
            _sdk = sdk;
            _settings = settings;
            // Starts from the URL saved with the passed-in settings, or from an empty string when
            // there are none.
            LastKnownUrl = _settings == null ? string.Empty : settings.BriefcamLastKnownUrl;
        }

        public string LastKnownUrl { get; set; }

        public async Task<string> GetSerializedSettings()
        {
            try
            {
                var settings = _settings;
                // Without passed-in settings, a PluginSettings is built from the SDK-stored model
                // and carries the current LastKnownUrl; if the SDK returns no model, the result is
                // an empty string.
                if (settings == null)
                {
                    var model = await GetSettingsModel();
                    if (model == null)
                    {
                        return string.Empty;
                    }

                    settings = new PluginSettings
                    {
                        BriefcamHost = model.BriefCamHost,
                        BriefcamUser = model.BriefCamUser,
                        BriefcamPassword = model.BriefCamPassword,
                        BriefcamLastKnownUrl = this.LastKnownUrl
                    };
                }

                // A blank LastKnownUrl does not overwrite a saved one. When settings were passed
                // in, this writes into that same object, because settings refers to it.
                if (!string.IsNullOrWhiteSpace(LastKnownUrl))
                {
                    Log.Info("Setting lastknown url to settings page: '" + LastKnownUrl + "'");
                    settings.BriefcamLastKnownUrl = LastKnownUrl;
                }

                return JsonConvert.SerializeObject(settings);
            }
            catch (Exception e)
            {
                // Any failure, including one from the SDK read, yields an empty string instead of
                // an exception.
                Log.Error("Unable to serialize PluginSettings, reason: " + e.Message);
                return string.Empty;
            }
        }

        public async Task<SettingsModel> GetSettingsModel()
        {
            SettingsModel model;
            // Each call creates a new model from the passed-in settings, so edits to the returned
            // model change nothing until SaveSettingsModel is called.
            if (_settings == null)
            {
                model = await _sdk.GetData<SettingsModel>(Const.SettingsId);
            }
            else
            {
                model = new SettingsModel
                {
                    BriefCamHost = _settings.BriefcamHost,
                    BriefCamUser = _settings.BriefcamUser,
                    BriefCamPassword = _settings.BriefcamPassword
                };
            }
            return model;
        }

        public async Task SaveSettingsModel(SettingsModel model)
        {
            if (_settings != null)
            {
                _settings.BriefcamHost = model.BriefCamHost;
                _settings.BriefcamUser = model.BriefCamUser;
                _settings.BriefcamPassword = model.BriefCamPassword;
            }
            else
            {
                await _sdk.SaveData(Const.SettingsId, model);
            }
        }
    }
}
