/*
 * Tests how Composition wires the settings, the VX store, the browser's page tracking and the VX
 * login, each test on fresh containers. Going by the assertions, FakeHost gives a user name and no
 * token, and TestHost gives a token and a VX address. Tests run one at a time, so no two set the
 * process-wide ServiceLocator at once.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviRel.Models;
using AlviRel.Services.Browser;
using AlviRel.Services.Pdk;
using AlviRel.Services.PluginHost;
using AlviRel.Types;
using Newtonsoft.Json;
using Unity;
using Xunit;
using ZalriRenCommon.Services.VxSdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlviRel.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Saved state as the host would hand it back, with the last page on the given host.
        /// </summary>
        private static string SavedState(string host) => JsonConvert.SerializeObject(new PluginSettings
        {
            BriefcamHost = host, BriefcamUser = "alice", BriefcamPassword = "secret", BriefcamLastKnownUrl = $"https://{host}/synopsis/#/cases"
        });

        [Fact]
        public async Task HostStateGivesTheModelKeepsASavedOneAndSerializesItWithTheLastPage()
        {
            // Saved state is given, so the model is read from it without waiting for the VX login.
            var settingsSvc = Composition.CreateContainer(new FakeHost(), SavedState("zr:8080")).Resolve<ISettingsSvc>();

            var model = await settingsSvc.GetSettingsModel();
            Assert.Equal(("zr:8080", "alice", "secret"), (model.BriefCamHost, model.BriefCamUser, model.BriefCamPassword));
            Assert.Equal("https://zr:8080/synopsis/#/cases", settingsSvc.LastKnownUrl);

            // Saving the model leaves LastKnownUrl alone; it is set on its own, and both must show
            // up in GetSerializedSettings.
            await settingsSvc.SaveSettingsModel(new SettingsModel { BriefCamHost = "zr2", BriefCamUser = "bob", BriefCamPassword = "pw" });
            settingsSvc.LastKnownUrl = "https://zr2/synopsis/#/map";
            Assert.Equal("bob", (await settingsSvc.GetSettingsModel()).BriefCamUser);

            var state = JsonConvert.DeserializeObject<PluginSettings>(await settingsSvc.GetSerializedSettings());
            Assert.Equal(("zr2", "bob", "pw", "https://zr2/synopsis/#/map"), (state.BriefcamHost, state.BriefcamUser, state.BriefcamPassword, state.BriefcamLastKnownUrl));
        }

        [Fact]
        public async Task WithoutHostStateSettingsLiveInTheVxStore()
        {
            // With empty state the settings come from VX, so the test waits for the background
            // login before reading them.
            var container = Composition.CreateContainer(new TestHost("https://vx-store.test/"), string.Empty);
            var settingsSvc = container.Resolve<ISettingsSvc>();
            // SpinUntil returns false after 5000 ms if the login never completes.
            Assert.True(SpinWait.SpinUntil(() => container.Resolve<IVxSdkSvc>().IsLoggedIn, 5000));
            // Nothing is stored yet: the model is null and the last page is an empty string, not
            // null.
            Assert.Null(await settingsSvc.GetSettingsModel());
            Assert.Equal(string.Empty, settingsSvc.LastKnownUrl);

            await settingsSvc.SaveSettingsModel(new SettingsModel { BriefCamHost = "zr", BriefCamUser = "bob", BriefCamPassword = "pw" });
            // A new container for the same VX address must read back what the first one saved,
            // through its own login.
            container = Composition.CreateContainer(new TestHost("https://vx-store.test/"), string.Empty);
            var again = container.Resolve<ISettingsSvc>();
            Assert.True(SpinWait.SpinUntil(() => container.Resolve<IVxSdkSvc>().IsLoggedIn, 5000));
            Assert.Equal("bob", (await again.GetSettingsModel()).BriefCamUser);

            var state = JsonConvert.DeserializeObject<PluginSettings>(await again.GetSerializedSettings());
            Assert.Equal(("zr", "bob", "pw"), (state.BriefcamHost, state.BriefcamUser, state.BriefcamPassword));
        }

        [Fact]
        public void PluginHostKeepsTheLastPageOfTheZalriRenHostButNotItsLoginPage()
        {
            var container = Composition.CreateContainer(new FakeHost(), SavedState("zr:8080"));
            var browser = container.Resolve<IBrowserSvc>();
            var settingsSvc = container.Resolve<ISettingsSvc>();
            // Page tracking is checked while the plug-in host service is not yet ready.
            Assert.False(container.Resolve<IPluginHostSvc>().IsReady);

            browser.PublishWebPageChanged("https://zr:8080/synopsis/#/investigate");
            Assert.Equal("https://zr:8080/synopsis/#/investigate", settingsSvc.LastKnownUrl);
            // Neither the login page nor a page on another host replaces the kept address.
            browser.PublishWebPageChanged("https://zr:8080/synopsis/#/login");
            browser.PublishWebPageChanged("https://elsewhere/synopsis/#/cases");
            Assert.Equal("https://zr:8080/synopsis/#/investigate", settingsSvc.LastKnownUrl);
        }

        [Fact]
        public async Task VxInfoComesFromTheHostSessionElseFromTheCommandLineFallback()
        {
            var container = Composition.CreateContainer(new TestHost("https://vx.example.test:8443/api"), string.Empty);
            var info = await container.Resolve<IPdkSvc>().GetVxInfo();
            // The VX host is the base URI without scheme, port or path, and the token is taken
            // instead of a user name.
            Assert.Equal(("vx.example.test", "vx-token", null), (info.Host, info.AuthToken, info.Username));
            Assert.True(SpinWait.SpinUntil(() => container.Resolve<IVxSdkSvc>().IsLoggedIn, 5000));

            container = Composition.CreateContainer(new FakeHost(), string.Empty);
            info = await container.Resolve<IPdkSvc>().GetVxInfo();
            // With no token the info carries a user name, so the login goes through user and
            // password.
            Assert.Equal(("admin", null), (info.Username, info.AuthToken));
            Assert.True(SpinWait.SpinUntil(() => container.Resolve<IVxSdkSvc>().IsLoggedIn, 5000));
        }
    }
}
