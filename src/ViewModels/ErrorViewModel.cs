/*
 * Takes the ErrorModel passed under its type name when the error screen is navigated to; NextCmd
 * then sends the main region to the view that the error names as next.
 */
using AlviRel.Models;
using AlviRel.Types;
using Prism.Commands;
using Prism.Regions;

namespace AlviRel.ViewModels
{
    class ErrorViewModel : BaseViewModel
    {
        private ErrorModel _error;

        public ErrorViewModel()
        {
            NextCmd = new DelegateCommand(() => RegionManager.RequestNavigate(Static.MainRegion, Error.NextView));
        }

        public ErrorModel Error
        {
            get => _error;
            set => SetProperty(ref _error, value);
        }

        public DelegateCommand NextCmd { get; }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            Error = (ErrorModel)navigationContext.Parameters[nameof(ErrorModel)];
        }
    }
}
