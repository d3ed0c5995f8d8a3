/*
 * Plain data that OnReload passes to the browser: UserInfo holds the language, the last page and
 * an AuthToken, which pairs Credentials with a session id. After construction only LastKnownWebUrl
 * and the Credentials fields can be changed.
 */
using System;

namespace ZalriRenCommon.Serializable.Types
{
    [Serializable]
    public class Credentials
    {
        public string Host { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    [Serializable]
    public class AuthToken
    {
        public AuthToken(Credentials credentials, string id)
        {
            Credentials = credentials;
            Id = id;
        }

        public Credentials Credentials { get; }
        public string Id { get; }
    }

    [Serializable]
    public class UserInfo
    {
        public UserInfo(AuthToken authToken, string language)
        {
            AuthToken = authToken;
            Language = language;
        }

        public AuthToken AuthToken { get; }
        public string Language { get; }
        public string LastKnownWebUrl { get; set; }
    }
}
