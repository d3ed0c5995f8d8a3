/*
 * Supplies connection details for the video SDK and closes the plugin through its host. GetVxInfo
 * asks the host's IOCCHostSerenity service for an auth token and a base URI. If both are valid, it
 * builds a VxInfo from the URI's host name on port 443. Otherwise it returns a VxInfo with a fixed
 * host and a user name and password. Shutdown asks the host to close.
 */
using System.Threading.Tasks;
using ZalriRenCommon.Extensions;
using ZalriRenCommon.Services.VxSdk.Types;
using AlviRel.Services.PluginHost;
using AlviRel.Types;
using Dranetia.Phoenix.PluginHostInterfaces;
using System;
using Prism.Regions;
using System.Windows.Controls;
using System.Windows;
using ZalriRenCommon.Serializable;
using AlviRel.Services.Browser;

namespace AlviRel.Services.Pdk
{
    class PdkSvc : IPdkSvc
    {
        private readonly IHost _host;
        private readonly IPluginHostSvc _pluginHost;
        private IOCCHostSerenity _serenity;

        public PdkSvc(IHost host, IPluginHostSvc pluginHost)
        {
            _host = host;
            _pluginHost = pluginHost;
            // The host is cast to IServiceProvider to find the service; a host that offers none
            // leaves this null, and the null-conditional calls below then yield null values.
            _serenity = ServiceProviderUtil.GetService<IOCCHostSerenity>((IServiceProvider)_host);
        }

        public Task<VxInfo> GetVxInfo()
        {
            VxInfo info = null;
            var authToken = _serenity?.GetAuthToken();
            var uri = _serenity?.GetBaseURI();

            if (authToken.IsValid() && uri.IsValid())
            {
                // This plugin was launched from VX
                info = new VxInfo
                {
                    Host = new Uri(uri).Host,
                    Port = 443,
                    AuthToken = authToken
                };
            }
            else
            {
                // This plugin was launched from command line
                info = new VxInfo
                {
                    Host = "10.220.232.140",
                    Port = 443,
                    Username = "admin",
                    Password = "<password>"
                };
            }

            return Task.FromResult(info);
        }

        /// <summary>
        /// The close request is made synchronously, so an already-completed task is returned.
        /// </summary>
        public Task Shutdown()
        {
            _host.RequestClose();
            return Task.CompletedTask;
        }
    }
}
