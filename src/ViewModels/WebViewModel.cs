/*
 * View model for the web view. When the view loads, it starts the browser in a child process,
 * places the browser's UI element in the given ContentControl, and then runs ReloadBriefCam.
 * ReloadBriefCam waits for the browser and the SDK login. If the credentials are incomplete it
 * navigates to the settings view; otherwise it logs in to the web API and sends the user info,
 * with the last known URL, to the browser through the plugin host. A reload is also started by
 * navigation with NpReload, and by the browser reaching the login page, which first logs out.
 */
using System;
using System.Windows.Controls;
using ZalriRenCommon.Events;
using ZalriRenCommon.Extensions;
using ZalriRenCommon.Serializable;
using AlviRel.Events;
using AlviRel.Extensions;
using AlviRel.Services.BCApi;
using AlviRel.Services.Browser;
using AlviRel.Services.PluginHost;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using NLog;
using RedGate.AppHost.Server;
using System.Threading.Tasks;
using System.Diagnostics;
using AlviRel.Types;
using ZalriRenCommon.Services.VxSdk;
using ZalriRenCommon.Services.VxSdk.Types;
using System.Windows;

namespace AlviRel.ViewModels
{
    class WebViewModel : BaseViewModel
    {
        private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();

        readonly IBCApiSvc _bcApi;
        readonly IVxSdkSvc _vxSdk;
        readonly ISettingsSvc _settingsSvc;
        readonly IBrowserSvc _browserSvc;
        readonly IPluginHostSvc _pluginHost;
        /// <summary>
        /// True while ReloadBriefCam runs; the page-change handler checks it, so a login page shown
        /// during a reload does not start a second reload.
        /// </summary>
        private volatile bool _reloading = false;

        public DelegateCommand<ContentControl> LoadedCmd { get; }

        public WebViewModel(IBCApiSvc bcApi, IVxSdkSvc vxSdk, IPluginHostSvc pluginHost, ISettingsSvc settingsSvc, IBrowserSvc browserSvc)
        {
            _bcApi = bcApi;
            _vxSdk = vxSdk;
            _pluginHost = pluginHost;
            _settingsSvc = settingsSvc;
            _browserSvc = browserSvc;
            _browserSvc.WebBrowserChanged += BrowserSvcOnWebBrowserChanged;

            LoadedCmd = new DelegateCommand<ContentControl>(OnLoaded);

            _reloading = false;
        }

        private async void BrowserSvcOnWebBrowserChanged(string newwebpage)
        {
            var settings = await _settingsSvc.GetSettingsModel();

            if (settings == null)
            {
                return;
            }

            // When the browser reaches the exact login URL outside a reload, the API session is
            // logged out, blocking until that finishes, before a new login.
            if (newwebpage.Equals($"https://{settings.BriefCamHost}/synopsis/#/login") && !_reloading)
            {
                _bcApi?.Logout().RunSync();
                await ReloadBriefCam();
            }
        }

        private async void OnLoaded(ContentControl parent)
        {
            await LoadBrowser(parent);
            await ReloadBriefCam();
        }

        async Task LoadBrowser(ContentControl parent)
        {
            try
            {
                IChildProcessHandle processHandle = null;

                // Creating the child process runs on a thread-pool thread so the UI stays
                // responsive; parent.Content is set after the await, back on the calling context.
                await Task.Run(() =>
                {
                    var factory = new ChildProcessFactory();

                    // Create out of process browser that just loads a url
                    processHandle = factory.Create(Const.BrowserAssembly, false, true);
                });

                // The plugin host is passed to the child process as the IAppHostServices it calls
                // back into.
                parent.Content = processHandle.CreateElement(_pluginHost);
            }
            catch (Exception e)
            {
                Log.Error(e, "Threw while trying to load the browser");
                // On failure, the exception text is shown where the browser would be.
                parent.Content = new TextBlock {Text = e.ToString()};
            }
        }

        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            if (navigationContext.Parameters.ContainsKey(Const.NpReload))
            {
                await ReloadBriefCam();
            }
        }

        private async Task ReloadBriefCam()
        {
            try
            {
                // The flag is reset in finally, so an early return or an exception still clears
                // it.
                _reloading = true;
                // Pause until the browser has loaded
                while (!_pluginHost.IsReady)
                {
                    // Both waits poll every 20 ms and have no timeout.
                    await Task.Delay(20);
                }

                await _pluginHost.SetLoading();

                var sw = new Stopwatch();
                // Timing starts once the loading state is shown, so the delay after login keeps
                // that state visible for at least two seconds.
                sw.Start();

                // Wait until we are logged in to VX SDK before using creds
                while (!_vxSdk.IsLoggedIn)
                {
                    await Task.Delay(20);
                }

                var model = await _settingsSvc.GetSettingsModel();

                if (model == null || string.IsNullOrWhiteSpace(model.BriefCamHost) || 
                    string.IsNullOrWhiteSpace(model.BriefCamUser) || string.IsNullOrWhiteSpace(model.BriefCamPassword))
                {
                    // Incomplete credentials send the user to the settings view and no login is
                    // attempted.
                    RegionManager.RequestNavigate(Static.MainRegion, Const.SettingsView);
                    return;
                }

                // Authenticate with BC to get a session id
                var creds = model.ToCredentials();
                var userInfo = await _bcApi.Login(creds);

                // For example, if 700 ms have passed, this waits 1300 ms; once more than 2000 ms
                // have passed, it waits 0.
                await Task.Delay(Math.Max(0, 2000 - (int) sw.ElapsedMilliseconds));

                // Notify plugin host that we have credentials so the plugin host can change the webpage
                if (userInfo != null)
                {
                    // The page that PluginHostSvc recorded travels to the browser with the user
                    // info.
                    userInfo.LastKnownWebUrl = _settingsSvc.LastKnownUrl;
                    await _pluginHost.SetReload(userInfo);
                }
                else
                {
                    Log.Error("User info is null.");
                }
                
            }
            finally
            {
                _reloading = false;
            }
        }
    }
}
