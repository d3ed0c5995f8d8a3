/*
 * Builds the Unity container used by the plug-in and its tests: it reads saved settings from the
 * host's state, registers each service as one instance, points ServiceLocator at the container,
 * turns browser errors into ErrorDetected events and starts the VX login in the background.
 * CreateContainer returns before that login ends, so IVxSdkSvc.IsLoggedIn may still be false and a
 * caller that needs VX must wait for it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviRel.Events;
using AlviRel.Models;
using AlviRel.Services.BCApi;
using AlviRel.Services.Browser;
using AlviRel.Services.Pdk;
using AlviRel.Services.PluginHost;
using AlviRel.Types;
using CommonServiceLocator;
using Dranetia.Phoenix.PluginHostInterfaces;
using Newtonsoft.Json;
using Prism.Events;
using Unity;
using ZalriRenCommon.Extensions;
using ZalriRenCommon.Services.VxSdk;

namespace AlviRel
{
    /// <summary>
    /// Joins the plug-in's services. Nothing here needs WPF.
    /// </summary>
    static class Composition
    {
        public static IUnityContainer CreateContainer(IHost host, string savedState)
        {
            var container = new UnityContainer();
            // Null, empty or blank state means no saved settings, and SettingsSvc is given null.
            var settings = savedState.IsValid() ? JsonConvert.DeserializeObject<PluginSettings>(savedState) : null;
            var vxSdk = new VxSdkSvc();
            container.RegisterInstance(host);
            container.RegisterInstance<IVxSdkSvc>(vxSdk);
            // The same VxSdkSvc instance is registered and given to SettingsSvc, so the settings
            // use the session that the login below opens.
            container.RegisterInstance<ISettingsSvc>(new SettingsSvc(vxSdk, settings));
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterSingleton<IBrowserSvc, BrowserSvc>();
            container.RegisterSingleton<IPluginHostSvc, PluginHostSvc>();
            container.RegisterSingleton<IPdkSvc, PdkSvc>();
            container.RegisterSingleton<IBCApiSvc, BCApiSvc>();
            // The provider is process-wide, so the container created last is the one
            // ServiceLocator serves.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(container));

            var errorDetected = container.Resolve<IEventAggregator>().GetEvent<ErrorDetected>();
            // Browser failures become ErrorDetected events, which AlviRelPlugin answers by showing
            // the error screen.
            container.Resolve<IBrowserSvc>().OnError += (failedUrl, errorCode, errorText) =>
                errorDetected.Publish(new ErrorModel(errorText, errorCode, failedUrl, Const.WebView));

            var pdk = container.Resolve<IPdkSvc>();
            // GetVxInfo is awaited off the calling thread; if it or the login throws, the fault is
            // only logged and IsLoggedIn stays false.
            Task.Run(async () => vxSdk.Login(await pdk.GetVxInfo())).RunAsync();
            return container;
        }

        /// <summary>
        /// Adapts the container to CommonServiceLocator; a key is passed on as the Unity
        /// registration name, which is how the views are registered.
        /// </summary>
        private class UnityServiceLocator : ServiceLocatorImplBase
        {
            private readonly IUnityContainer _container;

            public UnityServiceLocator(IUnityContainer container)
            {
                _container = container;
            }

            protected override object DoGetInstance(Type serviceType, string key) => _container.Resolve(serviceType, key);

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => _container.ResolveAll(serviceType);
        }
    }
}
