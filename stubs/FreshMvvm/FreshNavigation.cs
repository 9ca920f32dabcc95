// Stand-in for FreshMvvm (not served by NuGet here): the navigation members and containers this app calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

#pragma warning disable CS0618 // MasterDetailPage is what the app's container derives from.

namespace FreshMvvm
{
    public interface IPageModelCoreMethods
    {
        Task PushPageModel<T>(object data, bool modal, bool animate) where T : FreshBasePageModel;
        Task PopPageModel(object data, bool modal, bool animate);
        Task PopToRoot(bool animate);
        void SwitchOutRootNavigation(string navigationServiceName);
        Task DisplayAlert(string title, string message, string cancel);
    }

    /// <summary>Navigation acting on the navigation stack of the page it was made for.</summary>
    public class PageModelCoreMethods : IPageModelCoreMethods
    {
        private readonly Page _currentPage;
        private readonly FreshBasePageModel _pageModel;

        public PageModelCoreMethods(Page currentPage, FreshBasePageModel pageModel)
        {
            _currentPage = currentPage;
            _pageModel = pageModel;
        }

        public Task PushPageModel<T>(object data, bool modal, bool animate) where T : FreshBasePageModel
        {
            var page = FreshPageModelResolver.ResolvePageModel<T>(data);
            if (_pageModel != null)
                page.GetModel().CurrentNavigationServiceName = _pageModel.CurrentNavigationServiceName;
            // This stub pushes on the current page's own Navigation and sets no PreviousPageModel,
            // unlike FreshMvvm, which pushes through the navigation service registered under
            // CurrentNavigationServiceName and links the new page model to the current one.
            return modal ? _currentPage.Navigation.PushModalAsync(page, animate) : _currentPage.Navigation.PushAsync(page, animate);
        }

        /// <summary>
        /// Here data is ignored, unlike FreshMvvm, which hands it to the previous page model's
        /// ReverseInit after the pop.
        /// </summary>
        public Task PopPageModel(object data, bool modal, bool animate) =>
            modal ? _currentPage.Navigation.PopModalAsync(animate) : _currentPage.Navigation.PopAsync(animate);

        public Task PopToRoot(bool animate) => _currentPage.Navigation.PopToRootAsync(animate);

        /// <summary>Makes the container registered under that name the application's main page.</summary>
        public void SwitchOutRootNavigation(string navigationServiceName)
        {
            var container = FreshIOC.Container.Resolve<IFreshNavigationService>(navigationServiceName) as Page
                ?? throw new Exception("No navigation container named " + navigationServiceName);
            Application.Current.MainPage = container;
        }

        public Task DisplayAlert(string title, string message, string cancel) => _currentPage.DisplayAlert(title, message, cancel);
    }

    /// <summary>
    /// In this stub the interface carries only the name, unlike FreshMvvm's, which also declares
    /// the push, pop and pop-to-root members that containers implement.
    /// </summary>
    public interface IFreshNavigationService
    {
        string NavigationServiceName { get; }
    }

    /// <summary>A navigation stack registered in FreshIOC under its name (replacing any earlier one).</summary>
    public class FreshNavigationContainer : NavigationPage, IFreshNavigationService
    {
        public string NavigationServiceName { get; }

        public FreshNavigationContainer(Page page, string navigationServiceName) : base(page)
        {
            NavigationServiceName = navigationServiceName;
            var pageModel = page.GetModel();
            if (pageModel != null)
                pageModel.CurrentNavigationServiceName = navigationServiceName;
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationServiceName);
        }
    }

    /// <summary>A side menu of titled pages, each wrapped in its own container page; registered in FreshIOC under its name.</summary>
    public class FreshMasterDetailNavigationContainer : MasterDetailPage, IFreshNavigationService
    {
        private readonly Dictionary<string, Page> _pages = new Dictionary<string, Page>();
        private readonly ObservableCollection<string> _pageTitles = new ObservableCollection<string>();

        public string NavigationServiceName { get; }

        public FreshMasterDetailNavigationContainer() : this(FreshBasePageModel.DefaultNavigationServiceName)
        {
        }

        public FreshMasterDetailNavigationContainer(string navigationServiceName)
        {
            NavigationServiceName = navigationServiceName;
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationServiceName);
        }

        /// <summary>Builds the menu, then shows the first page added, if any.</summary>
        public void Init(string menuTitle, string menuIcon = null)
        {
            CreateMenuPage(menuTitle, menuIcon);
            foreach (var page in _pages.Values)
            {
                Detail = page;
                break;
            }
        }

        /// <summary>Adds a menu entry; the first page added becomes the Detail.</summary>
        public virtual void AddPage<T>(string title, object data = null) where T : FreshBasePageModel
        {
            var page = FreshPageModelResolver.ResolvePageModel<T>(data);
            page.GetModel().CurrentNavigationServiceName = NavigationServiceName;
            var container = CreateContainerPage(page);
            _pages.Add(title, container);
            _pageTitles.Add(title);
            if (_pages.Count == 1)
                Detail = container;
        }

        protected virtual void CreateMenuPage(string menuPageTitle, string menuIcon = null)
        {
            var list = new ListView { ItemsSource = _pageTitles };
            list.ItemSelected += (sender, args) =>
            {
                if (args.SelectedItem is string title && _pages.TryGetValue(title, out var page))
                    Detail = page;
                IsPresented = false;
            };
            var menu = new NavigationPage(new ContentPage { Title = menuPageTitle, Content = list }) { Title = menuPageTitle };
            if (!string.IsNullOrEmpty(menuIcon))
                menu.IconImageSource = menuIcon;
            Master = menu;
        }

        protected virtual Page CreateContainerPage(Page page) => new NavigationPage(page);
    }
}
