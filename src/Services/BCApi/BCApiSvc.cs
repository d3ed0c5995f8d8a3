/*
 * Logs in to a remote web API over HTTPS, keeps the session alive on a timer and logs out again.
 * Login posts the credentials through LoginImpl. If a valid session id comes back, it stores the
 * host and token, starts the keep-alive timer and fetches the client settings that build the
 * UserInfo. The timer callback KeepAlive reads the shared _host and _recentAuthToken fields on a
 * thread-pool thread and sends a GET carrying the session id. Logout posts the session id and then
 * calls Dispose, which stops the timer, releases the keep-alive HttpClient and clears host and
 * token. Login and settings failures are published as ErrorDetected events and come back as null
 * results.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ZalriRenCommon.Extensions;
using ZalriRenCommon.Resources;
using ZalriRenCommon.Serializable.Types;
using AlviRel.Events;
using AlviRel.Models;
using AlviRel.Services.BCApi.Types;
using CommonServiceLocator;
using Newtonsoft.Json;
using NLog;
using Prism.Events;

namespace AlviRel.Services.BCApi
{
    public class BCApiSvc : IBCApiSvc, IDisposable
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Accept header values are added to every keep-alive request, and the same static
        /// instances are reused on each tick.
        /// </summary>
        private static readonly MediaTypeWithQualityHeaderValue JsonHeader = new MediaTypeWithQualityHeaderValue("application/json");
        private static readonly MediaTypeWithQualityHeaderValue TextHeader = new MediaTypeWithQualityHeaderValue("text/plain");
        private static readonly MediaTypeWithQualityHeaderValue GeneralHeader = new MediaTypeWithQualityHeaderValue("*/*");

        #region Instance Variables
        private Timer _keepAliveTimer;
        /// <summary>
        /// _host and _recentAuthToken are written by Login and Dispose on the caller's thread and
        /// read by KeepAlive on the timer thread.
        /// </summary>
        private volatile string _host;
        private volatile AuthToken _recentAuthToken;
        /// <summary>
        /// The last keep-alive URL is kept only so the URL is logged when it changes, not on every
        /// tick.
        /// </summary>
        private string _lastKeepAliveUrl;
        private HttpClient _keepAliveHttpClient = null;
        #endregion Instance Variables

        #region Constructors
        public BCApiSvc()
        {
            _host = null;
            _keepAliveTimer = null;
            _recentAuthToken = null;
            _lastKeepAliveUrl = string.Empty;
            _keepAliveHttpClient = null;
        }

        ~BCApiSvc()
        {
            Dispose();
        }
        #endregion Constructors

        #region
        /// <summary>
        /// Returns null when login fails or the settings request throws. In the second case the
        /// host, the token and a running timer are still kept, even though no user is returned.
        /// </summary>
        public async Task<UserInfo> Login(Credentials credentials)
        {
            UserInfo user = null;

            AuthToken token = await LoginImpl(credentials);
            if (null != token )
            {
                Log.Info("Successfully logged in.");
                // Host and token must be stored before StartKeepAliveTimer, which does nothing
                // unless both are set.
                _host = credentials.Host;
                _recentAuthToken = token;

                StartKeepAliveTimer();
                // The result is null only when the request throws; a null or empty body gives a
                // default ClientSettings instead.
                ClientSettings settings = await GetClientSettings(token);
                if (null != settings)
                {
                    user = new UserInfo(token, settings.language);
                }
            }

            return user;
        }

        public async Task Logout()
        {
            try
            {
                // Without a stored token nothing is sent, and the timer and fields are left as
                // they are.
                if (null != _recentAuthToken)
                {
                    string sid = _recentAuthToken.Id;
                    Log.Info("Logging out.");
                    using (WebClient wc = new WebClient())
                    {
                        LoginResult loginResult = new LoginResult() { SessionId = sid };
                        string postData = JsonConvert.SerializeObject(loginResult);
                        wc.Headers["Content-Type"] = "application/json";
                        await wc.UploadStringTaskAsync($"https://{_host}/ProWebApi/authenticationApi/Logout", postData);
                    }
                    // Dispose runs only after the logout post completes; if the post throws, the
                    // catch below skips it and the timer keeps ticking.
                    Dispose();
                }
                else
                {
                    Log.Info("No session id found to log out.");
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Threw while attempting to login to ZalriRen");
            }
        }

        /// <summary>
        /// Returns a token only when the response parses and carries a valid session id. Each
        /// exception yields null after an ErrorDetected event aimed at "SettingsView" is published.
        /// </summary>
        private async Task<AuthToken> LoginImpl(Credentials credentials)
        {
            AuthToken token = null;

            try
            {
                using (WebClient wc = new WebClient())
                {
                    LoginRequest loginRequest = new LoginRequest() { UserName = credentials.Username, Password = credentials.Password };
                    string postData = JsonConvert.SerializeObject(loginRequest);
                    wc.Headers["Content-Type"] = "application/json";
                    string response = await wc.UploadStringTaskAsync($"https://{credentials.Host}/ProWebApi/authenticationApi/Login", postData);
                    LoginResult loginResult = JsonConvert.DeserializeObject<LoginResult>(response);

                    if ((null != loginResult) && loginResult.SessionId.IsValid())
                    {
                        token = new AuthToken(credentials, loginResult.SessionId);
                    }
                }
            }
            catch (WebException webException)
            {
                var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

                // Setting status description if not a default one
                string message = string.Empty;
                // The status description is appended only when it adds something. For example, a
                // message ending "(500) Internal Server Error." already contains the description
                // "Internal Server Error", so the message stays as it is.
                string description = (webException.Response as HttpWebResponse)?.StatusDescription;
                if (!string.IsNullOrWhiteSpace(description) && !webException.Message.Contains(description))
                {
                    message = webException.Message + " " + description;
                }
                else
                {
                    message = webException.Message;
                }
                HttpWebResponse response = webException.Response as HttpWebResponse;
                // A 401 replaces whatever message was composed above with the localized
                // unauthorized text.
                if (response?.StatusCode == HttpStatusCode.Unauthorized)
                {
                    message = Strings.strUnauthorizedText;
                }

                eventAggregator.GetEvent<ErrorDetected>().Publish(new ErrorModel(message, string.Empty, string.Empty, "SettingsView"));
            }
            catch (Exception e)
            {
                var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                eventAggregator.GetEvent<ErrorDetected>().Publish(new ErrorModel(e.Message, string.Empty, string.Empty, "SettingsView"));

                Log.Error(e, "Threw while attempting to login to ZalriRen");
            }

            return token;
        }

        private async Task<ClientSettings> GetClientSettings(AuthToken token)
        {
            ClientSettings settings = null;

            try
            {
                using (WebClient wc = new WebClient())
                {
                    string response = await wc.DownloadStringTaskAsync($"https://{token.Credentials.Host}/ProWebApi/ClientSettings/GetClientSettings?sid={token.Id}");
                    BCSettings bcSettings = JsonConvert.DeserializeObject<BCSettings>(response);
                    // A null deserialization result, for example a body of "null", and a null
                    // Settings property both fall back to a new ClientSettings.
                    settings = bcSettings?.Settings ?? new ClientSettings();
                }
            }
            catch (Exception e)
            {
                var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                eventAggregator.GetEvent<ErrorDetected>().Publish(new ErrorModel(e.Message, string.Empty, string.Empty, "SettingsView"));

                Log.Error(e, "Threw while attempting to get ZalriRen client settings");
            }

            return settings;
        }

        /// <summary>
        /// Starts keep alive timer.
        /// </summary>
        private void StartKeepAliveTimer()
        {
            // An existing timer is never replaced, so a second login keeps the first timer and its
            // schedule.
            if (!string.IsNullOrWhiteSpace(_host) && (null != _recentAuthToken))
            {
                if (null == _keepAliveTimer)
                {
                    // The first tick fires after one interval and then repeats at that interval,
                    // with each callback on a thread-pool thread.
                    _keepAliveTimer = new Timer(KeepAlive, null, Const.KEEP_ALIVE_TIME_IN_MS, Const.KEEP_ALIVE_TIME_IN_MS);
                }
            }
        }

        /// <summary>
        /// Sends keep alive to ZalriRen server.
        /// </summary>
        /// <param name="state">The state.</param>
        private void KeepAlive(object state)
        {
            try
            {
                // This is reached when a tick runs after Dispose has cleared the fields. Calling
                // Dispose again is repeatable because each of its steps is null-checked or is a
                // plain assignment.
                if (string.IsNullOrWhiteSpace(_host) || (null == _recentAuthToken))
                {
                    Log.Error("Either host or auth token is empty or null.");
                    Dispose();

                    return;
                }

                // The client is created on the first tick and reused. Cookies are off on the
                // handler so that the hand-built Cookie header below is what gets sent.
                if (null == _keepAliveHttpClient)
                {
                    _keepAliveHttpClient = new HttpClient(new HttpClientHandler() { UseCookies = false });
                }
                string url = $"https://{_host}/ProWebApi//AuthenticationApi/KeepAlive?sid={_recentAuthToken.Id}";
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Accept.Add(JsonHeader);
                request.Headers.Accept.Add(TextHeader);
                request.Headers.Accept.Add(GeneralHeader);
                // The Cookie header carries the username and session id alongside the sid query
                // parameter.
                request.Headers.TryAddWithoutValidation("Cookie", "bc-language=en; jwt=user=" + _recentAuthToken.Credentials.Username + ",sessionId=" + _recentAuthToken.Id);

                // The URL is logged on the first tick or when the host or session changes.
                // Splitting on '?' drops the query string, so the session id is not written to the
                // log.
                if (!_lastKeepAliveUrl.Equals(url))
                {
                    Log.Info($"Url: {url.Split('?')[0]}");
                }

                // The send goes to the RunAsync extension rather than being awaited, because the
                // timer callback is synchronous.
                _keepAliveHttpClient.SendAsync(request).RunAsync();

                _lastKeepAliveUrl = url;
            }
            catch (Exception e)
            {
                Log.Error(e, "Threw while attempting to send KeepAlive to ZalriRen");
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (null != _keepAliveTimer)
            {
                Log.Info("Disposing keep alive timer.");
                // Setting both periods to Infinite before disposing stops further scheduled ticks
                // from being queued.
                _keepAliveTimer.Change(Timeout.Infinite, Timeout.Infinite);
                _keepAliveTimer.Dispose();
                _keepAliveTimer = null;
            }

            _keepAliveHttpClient?.Dispose();
            _keepAliveHttpClient = null;

            // Host is set to empty rather than null; KeepAlive and StartKeepAliveTimer treat both
            // as unset through IsNullOrWhiteSpace.
            _host = string.Empty;
            _recentAuthToken = null;
        }
        #endregion
    }
}
