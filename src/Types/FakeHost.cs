/*
 * Minimal IHost implementation. It offers no services, writes fatal errors to the log, shuts down
 * the WPF application when asked to close, and ignores full-screen requests.
 */
using System;
using System.Windows;
using NLog;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace AlviRel.Types
{
    class FakeHost : IHost, IServiceProvider
    {
        private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();
        #region Implementation of IServiceProvider

        /// <summary>
        /// Because this returns null, PdkSvc gets no IOCCHostSerenity and GetVxInfo takes its
        /// command-line branch.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return null;
        }

        #endregion

        #region Implementation of IHost

            public int HostProcessId { get; } = 0;

        public void ReportFatalError(string userMessage, string fullExceptionText)
        {
            Log.Error($"{userMessage} {fullExceptionText}");
        }

        public void RequestClose()
        {
            Application.Current.Shutdown();
        }

        public void RequestFullScreen()
        {
            // Don't care about this
            return;
        }

        public void ReturnFromFullScreen()
        {
            // Don't care about this
            return;
        }

        #endregion
    }
}
