/*
 * Login response carrying the session id that the API URLs take as sid.
 */
namespace AlviRel.Services.BCApi.Types
{
    class LoginResult
    {
        public string SessionId { get; set; }
    }
}
