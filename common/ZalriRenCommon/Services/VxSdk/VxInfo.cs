/*
 * VX connection details; a non-blank AuthToken is used instead of user and password.
 */
namespace ZalriRenCommon.Services.VxSdk.Types
{
    public class VxInfo
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string AuthToken { get; set; }
    }
}
