/*
 * Remoting-facing service handed to the browser process. It reports whether the browser client has
 * loaded, returns the shared browser service when asked for IServerHost, and forwards loading and
 * reload notifications to the browser's ClientHost. It also listens for page changes and stores
 * the latest page on the configured host as LastKnownUrl in the settings service. WebViewModel
 * later sends that URL to the browser with the user info.
 */
using System;
using System.Threading.Tasks;
using ZalriRenCommon.Extensions;
using ZalriRenCommon.Serializable;
using ZalriRenCommon.Serializable.Types;
using AlviRel.Models;
using System.Runtime.Remoting.Proxies;
using AlviRel.Services.Browser;
using NLog;
using RedGate.AppHost.Interfaces;

namespace AlviRel.Services.PluginHost
{
    class PluginHostSvc : MarshalByRefObject, IPluginHostSvc, IAppHostServices
    {
        private readonly IBrowserSvc _browser;
        private readonly ISettingsSvc _settingsSvc;
        private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// False until the browser has set a ClientHost and that host reports it is loaded;
        /// ReloadBriefCam polls this before doing anything else.
        /// </summary>
        public bool IsReady => _browser.ClientHost?.IsLoaded == true;

        public PluginHostSvc(IBrowserSvc browser, ISettingsSvc settingsSvc)
        {
            _browser = browser;
            _settingsSvc = settingsSvc;
            _browser.WebBrowserChanged += BrowserOnWebBrowserChanged;
        }

        private async void BrowserOnWebBrowserChanged(string newWebpage)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(newWebpage))
                {
                    var settings = await _settingsSvc.GetSettingsModel();

                    if (!newWebpage.Equals(_settingsSvc.LastKnownUrl)
                        && newWebpage.Contains("/" + settings.BriefCamHost + "/")
                        && !newWebpage.Equals($"https://{settings.BriefCamHost}/synopsis/#/login"))
                    {
                        Log.Info("Last known web url: " + newWebpage);
                        _settingsSvc.LastKnownUrl = newWebpage;
                    }
                }
            }
            catch (Exception e)
            {
                // The handler is async void, so errors are logged here because no caller could
                // observe them.
                Log.Error($"Error happened while trying to save last known page. Error:{e}");
            }
        }

        public T GetService<T>() where T : class
        {
            T service = null;

            // Any other requested type gets null.
            if (typeof(T) == typeof(IServerHost))
            {
                service = _browser as T;
            }

            return service;
        }

        public Task SetReload(UserInfo userInfo)
        {
            _browser.ClientHost.OnReload(userInfo);
            return Task.CompletedTask;
        }

        public Task SetLoading()
        {
            _browser.ClientHost.OnLoading();
            return Task.CompletedTask;
        }
    }
}
