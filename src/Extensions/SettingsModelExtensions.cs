/*
 * Maps the host, user name and password of a SettingsModel onto a Credentials object for logging
 * in.
 */
using ZalriRenCommon.Serializable.Types;
using AlviRel.Models;

namespace AlviRel.Extensions
{
    static class SettingsModelExtensions
    {
        public static Credentials ToCredentials(this SettingsModel me)
        {
            return new Credentials
            {
                Host = me.BriefCamHost,
                Username = me.BriefCamUser,
                Password = me.BriefCamPassword
            };
        }
    }
}
