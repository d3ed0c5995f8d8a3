/*
 * Asynchronous contract for signing in with credentials to get user info, and for signing out.
 */
using ZalriRenCommon.Serializable.Types;
using System.Threading.Tasks;

namespace AlviRel.Services.BCApi {
    interface IBCApiSvc {
        Task<UserInfo> Login(Credentials credentials);
        Task Logout();
    }

}
