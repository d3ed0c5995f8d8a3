/*
 * Edits the settings on one SettingsModel that the view binds to: each visit copies the stored
 * settings into it, and Save stores it, then returns to the web screen with the reload flag set.
 */
using AlviRel.Models;
using AlviRel.Services.PluginHost;
using AlviRel.Types;
using Prism.Commands;
using Prism.Regions;

namespace AlviRel.ViewModels
{
    class SettingsViewModel : BaseViewModel
    {
        private readonly ISettingsSvc _settingsSvc;

        public SettingsViewModel(ISettingsSvc settingsSvc)
        {
            _settingsSvc = settingsSvc;
            SaveCmd = new DelegateCommand(OnSave);
        }

        public SettingsModel Model { get; } = new SettingsModel();

        public DelegateCommand SaveCmd { get; }

        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            // Copying into the existing Model keeps the view bound to the same object.
            Model.Copy(await _settingsSvc.GetSettingsModel());
        }

        private async void OnSave()
        {
            await _settingsSvc.SaveSettingsModel(Model);
            RegionManager.RequestNavigate(Static.MainRegion, Const.WebView, new NavigationParameters { { Const.NpReload, true } });
        }
    }
}
