/*
 * Base for screen view models: Unity fills RegionManager through the property, and OnNavigatedTo
 * does nothing unless overridden.
 */
using Prism.Mvvm;
using Prism.Regions;
using Unity;

namespace AlviRel.ViewModels
{
    abstract class BaseViewModel : BindableBase, INavigationAware
    {
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
    }
}
