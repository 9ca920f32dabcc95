/*
 * Builds popup pages for FreshMvvm page models: the page model is resolved from FreshIOC, its page
 * type is found by name through the page model mapper and also resolved from the container, and
 * the two are then bound together. ResolvePicker also hands back the page model so the caller can
 * keep it.
 */
using System;
using FreshMvvm;
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;

namespace Landalin.Calberix.GreenUp.Helpers
{
    public static class FreshMvvmResolverExtensions
    {
        public static PopupPageBase ResolvePopup<T>(this object data) where T : PopupPageModelBase
        {
            var popupPageModel = FreshIOC.Container.Resolve(typeof(T)) as PopupPageModelBase;
            return ResolvePopupPageModel(typeof(T), data, popupPageModel);
        }

        public static PopupPageBase ResolvePicker<T, TResult>(TResult data, out PickerPageModelBase<TResult> pickerPageModel)
            where T : PickerPageModelBase<TResult>
            where TResult : class
        {
            pickerPageModel = FreshIOC.Container.Resolve(typeof(T)) as PickerPageModelBase<TResult>;
            return ResolvePopupPageModel(typeof(T), data, pickerPageModel);
        }

        private static PopupPageBase ResolvePopupPageModel(Type type, object data, PopupPageModelBase pageModel)
        {
            var typeName = FreshPageModelResolver.PageModelMapper.GetPageTypeName(type);

            // When the name is not assembly-qualified, Type.GetType searches only the calling
            // assembly and the core library, and a miss throws just below.
            var pageType = Type.GetType(typeName);
            if (pageType == null)
            {
                throw new Exception(typeName + " not found");
            }

            var targetPage = (PopupPageBase)FreshIOC.Container.Resolve(pageType);
            return BindingPopupPageModel(data, targetPage, pageModel);
        }

        private static PopupPageBase BindingPopupPageModel(object data, PopupPageBase targetPage, PopupPageModelBase pageModel)
        {
            // Events are wired and Init receives the data before the page's BindingContext is set.
            pageModel.WireEvents(targetPage);
            pageModel.CurrentPage = targetPage;
            pageModel.Init(data);
            targetPage.BindingContext = pageModel;

            return targetPage;
        }
    }
}
