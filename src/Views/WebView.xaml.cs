using AlviRel.ViewModels;

namespace AlviRel.Views
{
    partial class WebView
    {
        public WebView(WebViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            Loaded += (sender, e) => viewModel.LoadedCmd.Execute(Browser);
        }
    }
}
