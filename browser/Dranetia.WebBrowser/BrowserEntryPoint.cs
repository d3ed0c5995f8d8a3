using System.Windows;
using RedGate.AppHost.Interfaces;
using ZalriRenCommon.Serializable;

namespace Dranetia.WebBrowser
{
    /// <summary>
    /// What AppHost loads: a browser for the ZalriRen web client, joined to the plug-in's IServerHost.
    /// </summary>
    public class BrowserEntryPoint : IOutOfProcessEntryPoint
    {
        public FrameworkElement CreateElement(IAppHostServices services)
        {
            var serverHost = services.GetService<IServerHost>();
            var clientHost = new BrowserClientHost(serverHost);
            serverHost.ClientHost = clientHost;
            return clientHost.WebView;
        }
    }
}
