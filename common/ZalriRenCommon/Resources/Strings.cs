/*
 * Fixed user-facing text for a refused ZalriRen login.
 */
namespace ZalriRenCommon.Resources
{
    public static class Strings
    {
        public const string strUnauthorizedText = "ZalriRen refused the user name or password. Check the settings.";
    }
}
