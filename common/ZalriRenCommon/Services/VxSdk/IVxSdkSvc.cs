/*
 * Loads and saves objects by id in VX; reports login state.
 */
using System.Threading.Tasks;

namespace ZalriRenCommon.Services.VxSdk
{
    public interface IVxSdkSvc
    {
        bool IsLoggedIn { get; }
        Task<T> GetData<T>(string id);
        Task SaveData(string id, object value);
    }
}
