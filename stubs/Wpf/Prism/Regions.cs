// Stand-in for Prism.Regions (Prism.Wpf is not served here). RegionManager.RegionName makes a
// ContentControl a region; RequestNavigate shows the registered view whose type's Name or FullName
// is the target, tells the INavigationAware view models and records the journal, whose GoBack
// shows the previous entry again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        Dictionary<string, Region> Regions { get; }

        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);

        void RequestNavigate(string regionName, string source);
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public class NavigationContext
    {
        public NavigationContext(RegionNavigationService navigationService) { NavigationService = navigationService; }

        public RegionNavigationService NavigationService { get; }
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A host that is not a ContentControl fails this cast here, while Prism supports other
            // hosts through region adapters.
            ServiceLocator.Current.GetInstance<IRegionManager>().Regions[(string)e.NewValue] = new Region((ContentControl)d);
        }

        public Dictionary<string, Region> Regions { get; } = new Dictionary<string, Region>();

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            // The region must already exist or this throws, unlike Prism, which holds the
            // registration until the region appears.
            Regions[regionName].Add(ServiceLocator.Current.GetInstance(viewType));
            return this;
        }

        public void RequestNavigate(string regionName, string source) => Regions[regionName].NavigationService.RequestNavigate(source);
    }

    public class Region
    {
        private readonly ContentControl _host;

        private readonly List<object> _views = new List<object>();

        public Region(ContentControl host)
        {
            _host = host;
            NavigationService = new RegionNavigationService(this);
        }

        public IEnumerable<object> Views => _views;

        public RegionNavigationService NavigationService { get; }

        public object ActiveView { get => _host.Content; set => _host.Content = value; }

        public void Add(object view) => _views.Add(view);
    }

    public class RegionNavigationService
    {
        private readonly Region _region;

        public RegionNavigationService(Region region)
        {
            _region = region;
            Journal = new RegionNavigationJournal(this);
        }

        public RegionNavigationJournal Journal { get; }

        public void RequestNavigate(string target) => Navigate(target, true);

        internal void Navigate(string target, bool record)
        {
            // IsNavigationTarget is never consulted in this stub, while Prism asks existing views
            // through it to choose one to reuse.
            var view = _region.Views.FirstOrDefault(x => x.GetType().Name == target || x.GetType().FullName == target);
            if (view == null) return;
            // Only the DataContext is notified here, while Prism also notifies a view that itself
            // implements INavigationAware.
            var context = new NavigationContext(this);
            ((_region.ActiveView as FrameworkElement)?.DataContext as INavigationAware)?.OnNavigatedFrom(context);
            _region.ActiveView = view;
            if (record) Journal.Record(target);
            ((view as FrameworkElement)?.DataContext as INavigationAware)?.OnNavigatedTo(context);
        }
    }

    public class RegionNavigationJournal
    {
        private readonly RegionNavigationService _navigationService;

        private readonly Stack<string> _back = new Stack<string>();

        private string _current;

        public RegionNavigationJournal(RegionNavigationService navigationService) { _navigationService = navigationService; }

        public bool CanGoBack => _back.Count > 0;

        public void GoBack()
        {
            // Pop throws when nothing lies behind, whereas Prism's GoBack checks CanGoBack first.
            _current = _back.Pop();
            _navigationService.Navigate(_current, false);
        }

        internal void Record(string target)
        {
            if (_current != null) _back.Push(_current);
            _current = target;
        }
    }
}
