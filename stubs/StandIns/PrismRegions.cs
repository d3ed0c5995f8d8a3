// Stand-in for Prism's regions (not served): a ContentControl made a region by the attached RegionName,
// and navigation to the views registered by name in the container that ServiceLocator points at.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;

namespace Prism.Regions
{
    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);
    }

    public class NavigationParameters : Dictionary<string, object> { }

    public class NavigationContext
    {
        public NavigationContext(NavigationParameters parameters)
        {
            Parameters = parameters;
        }

        public NavigationParameters Parameters { get; }
    }

    public interface IRegionManager
    {
        void RequestNavigate(string regionName, string source);
        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);
    }

    public class RegionManager : IRegionManager
    {
        private static readonly ConcurrentDictionary<string, ContentControl> Regions = new ConcurrentDictionary<string, ContentControl>();
        private readonly ConcurrentDictionary<string, object> _views = new ConcurrentDictionary<string, object>();

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached("RegionName",
            typeof(string), typeof(RegionManager), new PropertyMetadata((d, e) => Regions[(string)e.NewValue] = (ContentControl)d));

        public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

        public void RequestNavigate(string regionName, string source)
        {
            RequestNavigate(regionName, source, new NavigationParameters());
        }

        /// <summary>
        /// Shows the view registered under source, reusing the one the region already holds under it.
        /// </summary>
        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            var region = Regions[regionName];
            region.Dispatcher.Invoke(() =>
            {
                var view = _views.GetOrAdd(regionName + "/" + source, _ => ServiceLocator.Current.GetInstance<object>(source));
                region.Content = view;
                ((view as FrameworkElement)?.DataContext as INavigationAware)?.OnNavigatedTo(new NavigationContext(navigationParameters));
            });
        }
    }
}
