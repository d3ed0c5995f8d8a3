// Stand-in for the interfaces of the host (the operator client) that loads the plug-in.
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IHost
    {
        int HostProcessId { get; }
        void ReportFatalError(string userMessage, string fullExceptionText);
        void RequestClose();
        void RequestFullScreen();
        void ReturnFromFullScreen();
    }

    /// <summary>
    /// The host's session with the VX system.
    /// </summary>
    public interface IOCCHostSerenity
    {
        string GetAuthToken();
        string GetBaseURI();
    }

    public static class ServiceProviderUtil
    {
        public static T GetService<T>(IServiceProvider provider) where T : class
        {
            return provider?.GetService(typeof(T)) as T;
        }
    }

    /// <summary>
    /// The host creates the plug-in with its IHost and the state it saved from the plug-in last time (may be empty).
    /// </summary>
    public interface IPlugin
    {
        FrameworkElement Control { get; }
        Task<string> GetState();
        Task Shutdown();
    }
}
