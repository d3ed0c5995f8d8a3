using System.Windows;
using AlviRel.Types;

namespace AlviRel
{
    /// <summary>
    /// The command-line start: FakeHost plays the host, and the plug-in's control is shown in a window.
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            var plugin = new AlviRelPlugin(new FakeHost(), string.Empty);
            var window = new Window { Title = "AlviRel", Content = plugin.Control, Width = 1280, Height = 800 };
            window.Closed += async (s, a) => await plugin.Shutdown();
            window.Show();
        }
    }
}
