/*
 * Binds the error screen to its view model, supplied by the container.
 */
using AlviRel.ViewModels;

namespace AlviRel.Views
{
    partial class ErrorView
    {
        public ErrorView(ErrorViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
