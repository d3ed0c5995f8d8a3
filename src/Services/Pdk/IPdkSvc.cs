/*
 * Asynchronous contract to shut down and to fetch a VxInfo.
 */
using ZalriRenCommon.Services.VxSdk.Types;
using System.Threading.Tasks;

namespace AlviRel.Services.Pdk {
    interface IPdkSvc {
        Task Shutdown();
        Task<VxInfo> GetVxInfo();
    }
}
