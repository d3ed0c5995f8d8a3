/*
 * Hosts a WebView2 browser for the plug-in: the plug-in calls OnLoading and OnReload through
 * IClientHost, and the browser's load result, address changes and failed navigations go back to
 * the IServerHost. Plug-in calls run synchronously on the WebView's dispatcher. Reports go through
 * Publish onto the thread pool, so the browser's event handlers return at once. OnReload needs
 * CoreWebView2, which exists only after EnsureCoreWebView2Async has finished; IsLoaded tells the
 * plug-in when that is.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Wpf;
using ZalriRenCommon.Extensions;
using ZalriRenCommon.Serializable;
using ZalriRenCommon.Serializable.Types;

namespace Dranetia.WebBrowser
{
    /// <summary>
    /// The plug-in's calls may arrive off the UI thread: they move onto the browser's dispatcher.
    /// What the browser reports leaves the UI thread, as a call from another process would.
    /// </summary>
    class BrowserClientHost : MarshalByRefObject, IClientHost
    {
        /// <summary>
        /// Receives every report; it is used only inside lambdas handed to Publish.
        /// </summary>
        private readonly IServerHost _serverHost;
        /// <summary>
        /// Set by the initialization handler on the UI thread and read through IsLoaded from the
        /// plug-in's thread; volatile makes the latest value visible there.
        /// </summary>
        private volatile bool _isLoaded;
        /// <summary>
        /// Address of the navigation in progress, set when it starts and read when it completes;
        /// null before the first one.
        /// </summary>
        private string _navigatingTo;

        public BrowserClientHost(IServerHost serverHost)
        {
            _serverHost = serverHost;
            WebView.CoreWebView2InitializationCompleted += (sender, e) =>
            {
                _isLoaded = e.IsSuccess;
                if (!e.IsSuccess)
                {
                    // A failed initialization has no page, so the address and code go out empty
                    // and only the exception's message is sent.
                    Publish(() => _serverHost.PublishError(string.Empty, string.Empty, e.InitializationException.Message));
                }
            };
            WebView.NavigationStarting += (sender, e) => _navigatingTo = e.Uri;
            WebView.SourceChanged += (sender, e) =>
            {
                // Read here on the UI thread, because the lambda given to Publish runs on the
                // thread pool, where the WPF control can't be touched.
                var url = WebView.Source.ToString();
                Publish(() => _serverHost.PublishWebPageChanged(url));
            };
            WebView.NavigationCompleted += (sender, e) =>
            {
                // Copied before Publish, so the report names the address this navigation started
                // with, not the current Source.
                var failedUrl = _navigatingTo;
                if (!e.IsSuccess)
                {
                    // The code is the WebErrorStatus number as text and the error text is its enum
                    // name.
                    Publish(() => _serverHost.PublishError(failedUrl, ((int)e.WebErrorStatus).ToString(), e.WebErrorStatus.ToString()));
                }
            };
            // Starts creating the CoreWebView2 without waiting; the outcome arrives in the
            // initialization handler, and a fault of the task itself is only logged.
            WebView.EnsureCoreWebView2Async().RunAsync();
        }

        public WebView2 WebView { get; } = new WebView2();

        public bool IsLoaded => _isLoaded;

        public void OnLoading()
        {
            // Invoke blocks the calling thread until the placeholder page has been handed to the
            // browser.
            WebView.Dispatcher.Invoke(() => WebView.NavigateToString("<html><body><h3>Loading...</h3></body></html>"));
        }

        /// <summary>
        /// Puts the session into the page's cookies as BCApiSvc.KeepAlive sends them, then opens the last known page.
        /// </summary>
        public void OnReload(UserInfo userInfo)
        {
            WebView.Dispatcher.Invoke(() =>
            {
                var credentials = userInfo.AuthToken.Credentials;
                // Building a Uri keeps only the host name, so a Host of "zr:8080" gives the cookie
                // domain "zr".
                var domain = new Uri("https://" + credentials.Host).Host;
                var cookies = WebView.CoreWebView2.CookieManager;
                // Both cookies are set before Navigate, so the first request for the page already
                // carries the language and session.
                cookies.AddOrUpdateCookie(cookies.CreateCookie("bc-language", userInfo.Language, domain, "/"));
                cookies.AddOrUpdateCookie(cookies.CreateCookie("jwt", $"user={credentials.Username},sessionId={userInfo.AuthToken.Id}", domain, "/"));
                // A null or blank last page falls back to the synopsis page on the same host and
                // port.
                WebView.CoreWebView2.Navigate(userInfo.LastKnownWebUrl.IsValid() ? userInfo.LastKnownWebUrl : $"https://{credentials.Host}/synopsis/");
            });
        }

        /// <summary>
        /// A report's exception is logged by RunAsync and never reaches the browser event that
        /// raised it.
        /// </summary>
        private static void Publish(Action call)
        {
            Task.Run(call).RunAsync();
        }
    }
}
