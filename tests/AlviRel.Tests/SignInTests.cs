/*
 * Exercises sign-in, sign-out and error reporting through the composed container against a local
 * HTTPS server. The constructor starts that server on a free loopback port, pins its certificate
 * and subscribes to ErrorDetected, so each test can check the returned user, the server's view of
 * the session and the errors collected in _errors. xUnit builds a new instance for each test, so
 * every test gets its own server, container and error list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using AlviRel.Events;
using AlviRel.Models;
using AlviRel.Services.BCApi;
using AlviRel.Services.Browser;
using AlviRel.Types;
using Prism.Events;
using Unity;
using Xunit;
using ZalriRenCommon.Resources;
using ZalriRenCommon.Serializable.Types;
using ZalriRenServer;

namespace AlviRel.Tests
{
    public class SignInTests : IDisposable
    {
        private readonly Server _server;
        private readonly string _host;
        private readonly IUnityContainer _container = Composition.CreateContainer(new FakeHost(), string.Empty);
        private readonly List<ErrorModel> _errors = new List<ErrorModel>();

        public SignInTests()
        {
            // Port 0 lets the operating system choose a free port, which is then read back and the
            // listener stopped so the server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _host = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The tests sign in as alice with secret and expect language fr, the parts of this
            // string.
            _server = new Server(int.Parse(_host.Split(':')[1]), "alice:secret:fr");
            _server.Start();
            // Trust the stand-in's self-signed certificate, and only that.
            var standIn = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "loopback.cer"));
            // Only a certificate whose hash matches the file's passes; this callback is
            // process-wide.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => certificate.GetCertHashString() == standIn.GetCertHashString();
            // Every published error is appended, so Assert.Single proves exactly one was raised.
            _container.Resolve<IEventAggregator>().GetEvent<ErrorDetected>().Subscribe(_errors.Add);
        }

        public void Dispose() => _server.Dispose();

        private Task<UserInfo> Login(string host, string password) =>
            _container.Resolve<IBCApiSvc>().Login(new Credentials { Host = host, Username = "alice", Password = password });

        private HttpStatusCode KeepAlive(string sessionId)
        {
            var request = WebRequest.Create($"https://{_host}/ProWebApi//AuthenticationApi/KeepAlive?sid={sessionId}");
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse()) return response.StatusCode;
            }
            catch (WebException e)
            {
                // Error statuses such as 401 throw WebException, so the status is read from the
                // attached response.
                return ((HttpWebResponse)e.Response).StatusCode;
            }
        }

        [Fact]
        public async Task SignInGivesTheSessionAndLanguageAndSignOutEndsIt()
        {
            var user = await Login(_host, "secret");

            Assert.Equal("fr", user.Language);
            Assert.Equal(_host, user.AuthToken.Credentials.Host);
            Assert.Equal(HttpStatusCode.OK, KeepAlive(user.AuthToken.Id));
            Assert.Empty(_errors);

            await _container.Resolve<IBCApiSvc>().Logout();
            // The same session id that kept alive before logout is now refused, showing logout
            // ended it.
            Assert.Equal(HttpStatusCode.Unauthorized, KeepAlive(user.AuthToken.Id));
        }

        [Fact]
        public async Task AWrongPasswordSendsTheUserToTheSettings()
        {
            Assert.Null(await Login(_host, "wrong"));

            var error = Assert.Single(_errors);
            Assert.Equal((Strings.strUnauthorizedText, Const.SettingsView), (error.ErrorText, error.NextView));
        }

        [Fact]
        public async Task AnUnreachableHostReportsTheFailure()
        {
            // Stopping the server first makes the host unreachable, so the failure is not an
            // authorization error.
            _server.Dispose();
            Assert.Null(await Login(_host, "secret"));

            var error = Assert.Single(_errors);
            Assert.False(string.IsNullOrWhiteSpace(error.ErrorText));
            Assert.NotEqual(Strings.strUnauthorizedText, error.ErrorText);
            Assert.Equal(Const.SettingsView, error.NextView);
        }

        [Fact]
        public void ABrowserFailureLeadsBackToTheWebView()
        {
            _container.Resolve<IBrowserSvc>().PublishError("https://zr/synopsis/", "7", "ConnectionAborted");

            var error = Assert.Single(_errors);
            // The arguments map in as failed URL, error code and error text.
            Assert.Equal(("ConnectionAborted", "7", "https://zr/synopsis/", Const.WebView), (error.ErrorText, error.ErrorCode, error.FailedUrl, error.NextView));
        }
    }
}
