/*
 * Builds the plug-in the host creates: the service container from Composition, a region manager,
 * and the three screens registered by name so navigation can create them. An ErrorDetected event
 * from any service switches the main region to the error screen, passing the ErrorModel as a
 * parameter. The host shows a ContentControl made into the main region, which opens on the web
 * screen. Shutdown logs out the BCApi session before the Pdk service shuts down.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AlviRel.Events;
using AlviRel.Models;
using AlviRel.Services.BCApi;
using AlviRel.Services.Pdk;
using AlviRel.Services.PluginHost;
using AlviRel.Types;
using AlviRel.Views;
using Dranetia.Phoenix.PluginHostInterfaces;
using Prism.Events;
using Prism.Regions;
using Unity;

namespace AlviRel
{
    /// <summary>
    /// The plug-in that the host creates: the services, the screens, and the region that shows them.
    /// </summary>
    public class AlviRelPlugin : IPlugin
    {
        private readonly IUnityContainer _container;

        public AlviRelPlugin(IHost host, string savedState)
        {
            _container = Composition.CreateContainer(host, savedState);
            var regionManager = new RegionManager();
            _container.RegisterInstance<IRegionManager>(regionManager);
            _container.RegisterType<object, WebView>(Const.WebView);
            _container.RegisterType<object, SettingsView>(Const.SettingsView);
            _container.RegisterType<object, ErrorView>(Const.ErrorView);
            _container.Resolve<IEventAggregator>().GetEvent<ErrorDetected>().Subscribe(error =>
                regionManager.RequestNavigate(Static.MainRegion, Const.ErrorView, new NavigationParameters { { nameof(ErrorModel), error } }));

            Control = new ContentControl();
            // The region name must be set before the first RequestNavigate, which looks the region
            // up by this name.
            RegionManager.SetRegionName(Control, Static.MainRegion);
            regionManager.RequestNavigate(Static.MainRegion, Const.WebView);
        }

        public FrameworkElement Control { get; }

        public Task<string> GetState() => _container.Resolve<ISettingsSvc>().GetSerializedSettings();

        public async Task Shutdown()
        {
            await _container.Resolve<IBCApiSvc>().Logout();
            await _container.Resolve<IPdkSvc>().Shutdown();
        }
    }
}
