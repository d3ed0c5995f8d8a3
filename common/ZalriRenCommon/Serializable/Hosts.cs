using ZalriRenCommon.Serializable.Types;

namespace ZalriRenCommon.Serializable
{
    /// <summary>
    /// What the browser calls on the plug-in.
    /// </summary>
    public interface IServerHost
    {
        IClientHost ClientHost { get; set; }
        void PublishWebPageChanged(string newWebPageUrl);
        void PublishError(string failedUrl, string errorCode, string errorText);
    }

    /// <summary>
    /// What the plug-in calls on the browser.
    /// </summary>
    public interface IClientHost
    {
        bool IsLoaded { get; }
        void OnLoading();
        void OnReload(UserInfo userInfo);
    }
}
