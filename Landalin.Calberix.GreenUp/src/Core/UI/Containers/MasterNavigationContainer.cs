/*
 * Runs a master-detail shell whose menu holds two lists: registered pages and action links.
 * AddPage maps a title to a page-model type, and the first page added becomes the starting Detail.
 * Choosing a menu page resolves a fresh page model and makes its wrapped page the new Detail.
 * AddLink resolves a NavigationLink from the IOC container. Choosing a link tells the current
 * detail page model it is being left, runs the link, and reloads that model's data when the link
 * succeeds. CreateMenuPage must have run before SelectPageMenu, and a page must be added before
 * AddLink, because AddLink reads Detail.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using FreshMvvm;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.Core.UI.Containers
{
    internal class MasterNavigationContainer : FreshMasterDetailNavigationContainer
    {
        /// <summary>
        /// Keeps the resolved link instances in the order they were added; selection looks links up
        /// through _links by title.
        /// </summary>
        private List<NavigationLink> _linksInner = new List<NavigationLink>();
        /// <summary>
        /// _pages and _pageNames are filled together: the map finds the type for a title, and the
        /// collection is the menu's item source.
        /// </summary>
        private Dictionary<string, Type> _pages = new Dictionary<string, Type>();
        private Dictionary<string, NavigationLink> _links = new Dictionary<string, NavigationLink>();
        private ObservableCollection<string> _pageNames = new ObservableCollection<string>();
        private ObservableCollection<string> _linkNames = new ObservableCollection<string>();
        private MenuContentPage _menuPage;

        public Dictionary<string, Type> Pages => _pages;
        protected ObservableCollection<string> PageNames => _pageNames;

        public MasterNavigationContainer()
        {

        }

        public MasterNavigationContainer(string navigationServiceName) : base(navigationServiceName)
        {

        }

        public override void AddPage<T>(string title, object data = null)
        {
            // Dictionary.Add throws on a duplicate title before the name reaches the menu list, so
            // the two collections stay in step.
            _pages.Add(title, typeof(T));
            _pageNames.Add(title);
            // Only the first registration sets Detail; adding "Home" and then "Settings" leaves
            // Home as the starting page.
            if (_pages.Count == 1)
            {
                Detail = this.CreatePageWithContainer<T>();
            }
        }

        public void AddLink<T>(string title, object data = null) where T : NavigationLink
        {
            T navigationLink = FreshIOC.Container.Resolve<T>();
            // The link's core methods are bound to the Detail that exists at this moment, so
            // AddPage has to run first.
            navigationLink.CoreMethods = new PageModelCoreMethods(Detail, Detail.GetModel());
            _linksInner.Add(navigationLink);
            _linkNames.Add(title);
            _links.Add(title, navigationLink);
        }

        public void SelectPageMenu<T>() where T : PageModelBase
        {
            // SingleOrDefault gives null when T is not registered and throws when one type is
            // registered under two titles.
            var title = (from page in _pages
                         where page.Value == typeof(T)
                         select page.Key).SingleOrDefault();
            // A changed selection raises the ItemSelected handler set up in CreateMenuPage, which
            // replaces Detail with a new page of that type.
            _menuPage.NavigationListView.SelectedItem = title;
        }

        protected override void CreateMenuPage(string menuPageTitle, string menuIcon = null)
        {
            _menuPage = new MenuContentPage();
            _menuPage.Title = menuPageTitle;
            // The menu binds straight to the observable titles collection, so pages added later
            // appear in the menu.
            _menuPage.NavigationListView.ItemsSource = _pageNames;
            _menuPage.NavigationListView.SeparatorVisibility = SeparatorVisibility.None;
            _menuPage.NavigationListView.BackgroundColor = Color.Transparent;
            _menuPage.NavigationListView.ItemSelected += (sender, args) =>
            {
                // A cleared selection raises ItemSelected with null, which this guard skips.
                if (_pages.ContainsKey((string)args.SelectedItem ?? string.Empty))
                {
                    // Every selection resolves a new page model and page; the previous detail is
                    // not reused.
                    Detail = CreatePageWithContainer(_pages[(string)args.SelectedItem]);
                }
                // The menu closes even when the selected item matched no registered page.
                IsPresented = false;
            };

            _menuPage.LinkListView.ItemsSource = _linkNames;
            _menuPage.LinkListView.SeparatorVisibility = SeparatorVisibility.None;
            _menuPage.LinkListView.BackgroundColor = Color.Transparent;
            _menuPage.LinkListView.ItemSelected += async (sender, args) =>
            {
                if (_links.ContainsKey((string)args.SelectedItem ?? string.Empty))
                {
                    var linkToOpen = _links[(string)args.SelectedItem];
                    // Casts Detail to a NavigationPage and takes the page model of its top page,
                    // which is the one told that a link is opening.
                    var detailPageModel = (PageModelBase)((NavigationPage)this.Detail).CurrentPage.GetModel();
                    // Runs the disappearing logic of the page model, which closes its loading
                    // popup.
                    detailPageModel.SetLinkOpened();
                    linkToOpen.CurrentPageModel = detailPageModel;
                    // Only a true result from LoadLink triggers a reload of the detail page
                    // model's data.
                    if (await linkToOpen.LoadLink())
                    {
                        detailPageModel.LoadDataAsync();
                    }
                }
                // Clearing the selection lets the same link be chosen twice in a row; the
                // resulting null selection fails the ContainsKey check above.
                _menuPage.LinkListView.SelectedItem = null;
                IsPresented = false;
            };

            var menuNavigationPage = new NavigationPage(_menuPage);
            menuNavigationPage.Title = "Menu";
            menuNavigationPage.BackgroundColor = Color.Transparent;
            if (!string.IsNullOrEmpty(menuIcon))
            {
                menuNavigationPage.Icon = menuIcon;
            }

            IsPresentedChanged += OnIsPresentedChanged;
            Master = menuNavigationPage;
        }

        private void OnIsPresentedChanged(object sender, EventArgs eventArgs)
        {
            // While the detail page is a PageBase showing IsLoading, an attempt to open the menu
            // is undone at once; other pages are never blocked.
            var pageBase = ((NavigationPage)Detail).CurrentPage as PageBase;
            if (IsPresented && pageBase?.IsLoading == true)
            {
                IsPresented = false;
            }
        }

        private Page CreatePageWithContainer(Type type)
        {
            // Menu selection uses this run-time-type overload, and AddPage uses the generic one.
            // Both set the navigation service name so the page model navigates inside this
            // container.
            var page = FreshPageModelResolver.ResolvePageModel(type, null);
            page.GetModel().CurrentNavigationServiceName = NavigationServiceName;
            return CreateContainerPage(page);
        }

        private Page CreatePageWithContainer<T>() where T : FreshBasePageModel
        {
            var page = FreshPageModelResolver.ResolvePageModel<T>();
            page.GetModel().CurrentNavigationServiceName = NavigationServiceName;
            return CreateContainerPage(page);
        }
    }
}
