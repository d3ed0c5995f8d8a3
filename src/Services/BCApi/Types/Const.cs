/*
 * Header name, MIME type, URL format strings and keep-alive interval for the web API. In the URLs,
 * {0} takes the host name and {1} takes the session id returned by login.
 */
using System;
using ZalriRenCommon.Serializable.Types;

namespace AlviRel.Services.BCApi.Types
{
    class Const
    {
        public const string HeaderContentType = "Content-Type";
        public const string MimeJson = "application/json";
        public const string LoginFmt = "https://{0}/ProWebApi/authenticationApi/Login";
        public const string LogoutFmt = "https://{0}/ProWebApi/authenticationApi/Logout";
        public const string SettingsFmt = "https://{0}/ProWebApi/ClientSettings/GetClientSettings?sid={1}";
        public const string KeepAliveFmt = "https://{0}/ProWebApi//AuthenticationApi/KeepAlive?sid={1}";
        public const string LoginUrl = "https://{0}/synopsis/#/login";
        /// <summary>
        /// 300000 ms is five minutes.
        /// </summary>
        public const int KEEP_ALIVE_TIME_IN_MS = 300000;
    }
}
