/*
 * Binds the settings screen to its view model, supplied by the container.
 */
using AlviRel.ViewModels;

namespace AlviRel.Views
{
    partial class SettingsView
    {
        public SettingsView(SettingsViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
