/*
 * Prism region and view names used for navigation, the navigation parameter key that triggers a
 * reload, the settings record id, and the file name of the browser assembly started in a child
 * process.
 */
namespace AlviRel.Types
{
    static class Static
    {
        public static string MainWindowRegion = "MainWindowRegion";
        public static string MainRegion = "MainRegion";
    }

    class Const
    {
        public const string WebView = "WebView";
        public const string SettingsView = "SettingsView";
        public const string ErrorView = "ErrorView";
        public const string SettingsId = "6E3B394F-7872-442A-9EC7-B82E6031A3B8";
        public const string NpReload = "NpReload";
        public const string BrowserAssembly = "Dranetia.WebBrowser.dll";
    }
}
