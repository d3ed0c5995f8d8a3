/*
 * Adds a readiness flag to the app-host services, plus async calls to show loading or to reload
 * for a user.
 */
using RedGate.AppHost.Interfaces;
using System.Threading.Tasks;
using ZalriRenCommon.Serializable.Types;

namespace AlviRel.Services.PluginHost {
    interface IPluginHostSvc : IAppHostServices {

        bool IsReady { get; }

        Task SetLoading();
        Task SetReload(UserInfo userInfo);
    }
}
