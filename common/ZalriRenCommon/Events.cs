/*
 * Delegate shapes for a page change and for a failed navigation.
 */
namespace ZalriRenCommon.Events
{
    public delegate void WebPageChangedEvent(string newWebPageUrl);
    public delegate void ErrorEvent(string failedUrl, string errorCode, string errorText);
}
