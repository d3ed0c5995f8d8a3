using System.Windows;
using AlviRel.ViewModels;

namespace AlviRel.Views
{
    partial class WebView
    {
        public WebView(WebViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            Loaded += OnLoaded;
        }

        /// <summary>
        /// The browser is loaded once; later visits reload it through Const.NpReload.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;
            ((WebViewModel)DataContext).LoadedCmd.Execute(Browser);
        }
    }
}
