/*
 * Acts as a host that hands out a fixed token and the base URI given at construction, and returns
 * itself from service lookup only for IOCCHostSerenity.
 */
using System;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace AlviRel.Tests
{
    /// <summary>
    /// A host that was started from VX: it hands out its VX session.
    /// </summary>
    class TestHost : IHost, IServiceProvider, IOCCHostSerenity
    {
        private readonly string _baseUri;

        public TestHost(string baseUri)
        {
            _baseUri = baseUri;
        }

        public int HostProcessId => 0;
        public void ReportFatalError(string userMessage, string fullExceptionText) { }
        public void RequestClose() { }
        public void RequestFullScreen() { }
        public void ReturnFromFullScreen() { }
        /// <summary>
        /// Any other service type yields null.
        /// </summary>
        public object GetService(Type serviceType) => serviceType == typeof(IOCCHostSerenity) ? this : null;
        public string GetAuthToken() => "vx-token";
        public string GetBaseURI() => _baseUri;
    }
}
