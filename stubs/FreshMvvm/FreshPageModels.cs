// Stand-in for FreshMvvm (not served by NuGet here): the page model base, the page model resolver and its naming convention.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace FreshMvvm
{
    public class FreshBasePageModel : INotifyPropertyChanged
    {
        internal const string DefaultNavigationServiceName = "DefaultNavigationServiceName";

        public event PropertyChangedEventHandler PropertyChanged;

        public Page CurrentPage { get; set; }

        public IPageModelCoreMethods CoreMethods { get; set; }

        /// <summary>Name of the navigation container this page model's page lives in.</summary>
        public string CurrentNavigationServiceName { get; set; } = DefaultNavigationServiceName;

        /// <summary>Called once by the resolver with the data the page was opened with.</summary>
        public virtual void Init(object initData)
        {
        }

        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
        }

        protected virtual void ViewIsDisappearing(object sender, EventArgs e)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void WirePageEvents(Page page)
        {
            page.Appearing += (sender, e) => ViewIsAppearing(sender, e);
            page.Disappearing += (sender, e) => ViewIsDisappearing(sender, e);
        }
    }

    public static class PageExtensions
    {
        /// <summary>The page's BindingContext as a page model, or null.</summary>
        public static FreshBasePageModel GetModel(this Page page) => page.BindingContext as FreshBasePageModel;
    }

    public interface IFreshPageModelMapper
    {
        /// <summary>Assembly-qualified name of the page paired with a page model type, usable with Type.GetType.</summary>
        string GetPageTypeName(Type pageModelType);
    }

    /// <summary>"X.PageModels.FooPageModel" maps to "X.Pages.FooPage" in the page model's assembly.</summary>
    public class FreshPageModelMapper : IFreshPageModelMapper
    {
        public string GetPageTypeName(Type pageModelType) =>
            pageModelType.FullName.Replace("PageModel", "Page") + ", " + pageModelType.Assembly.FullName;
    }

    public static class FreshPageModelResolver
    {
        public static IFreshPageModelMapper PageModelMapper { get; set; } = new FreshPageModelMapper();

        public static Page ResolvePageModel<T>() where T : FreshBasePageModel => ResolvePageModel(typeof(T), null);

        public static Page ResolvePageModel<T>(object initData) where T : FreshBasePageModel => ResolvePageModel(typeof(T), initData);

        /// <summary>
        /// Builds the page model and its page through the container, binds them together, gives the model
        /// its core methods, calls Init(initData) and sends the page's Appearing/Disappearing to the model.
        /// </summary>
        public static Page ResolvePageModel(Type type, object initData)
        {
            var pageModel = FreshIOC.Container.Resolve(type) as FreshBasePageModel
                ?? throw new Exception(type.FullName + " is not a FreshBasePageModel that the container can build");
            var pageTypeName = PageModelMapper.GetPageTypeName(type);
            var pageType = Type.GetType(pageTypeName) ?? throw new Exception(pageTypeName + " not found");
            var page = (Page)FreshIOC.Container.Resolve(pageType);

            page.BindingContext = pageModel;
            pageModel.CurrentPage = page;
            pageModel.CoreMethods = new PageModelCoreMethods(page, pageModel);
            pageModel.Init(initData);
            pageModel.WirePageEvents(page);
            return page;
        }
    }
}
