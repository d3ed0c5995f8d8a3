/*
 * Keeps a last known URL and asynchronously loads, saves or serializes the settings model.
 */
using AlviRel.Models;
using System.Threading.Tasks;

namespace AlviRel.Services.PluginHost {
    public interface ISettingsSvc {

        string LastKnownUrl { get; set; }
        Task<SettingsModel> GetSettingsModel();
        Task SaveSettingsModel(SettingsModel model);
        Task<string> GetSerializedSettings();
    }
}
