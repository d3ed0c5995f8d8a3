using System.Threading.Tasks;
using Dranetia.Vx;
using Newtonsoft.Json;
using NLog;
using ZalriRenCommon.Extensions;
using ZalriRenCommon.Services.VxSdk.Types;

namespace ZalriRenCommon.Services.VxSdk
{
    /// <summary>
    /// Logs in to the VX system and keeps data objects there as JSON.
    /// </summary>
    public class VxSdkSvc : IVxSdkSvc
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private volatile VxSystem _system;

        public bool IsLoggedIn => _system != null;

        /// <summary>
        /// Logs in with the token where there is one, else with user and password.
        /// </summary>
        public void Login(VxInfo info)
        {
            _system = info.AuthToken.IsValid()
                ? VxSystem.Login(info.Host, info.Port, info.AuthToken)
                : VxSystem.Login(info.Host, info.Port, info.Username, info.Password);
            Log.Info(IsLoggedIn ? $"Logged in to VX at {info.Host}." : $"VX at {info.Host} refused the login.");
        }

        public Task<T> GetData<T>(string id)
        {
            var json = _system.GetDataObject(id);
            return Task.FromResult(json == null ? default(T) : JsonConvert.DeserializeObject<T>(json));
        }

        public Task SaveData(string id, object value)
        {
            _system.SetDataObject(id, JsonConvert.SerializeObject(value));
            return Task.CompletedTask;
        }
    }
}
