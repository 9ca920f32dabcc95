/*
 * Checks that each screen and popup page model resolves to the page whose type name is the model's
 * name with "PageModel" replaced by "Page", and that the page's BindingContext holds that model.
 * Screens go through FreshMvvm's FreshPageModelResolver and are also checked for the model's
 * CurrentPage back-link. Popups and the picker go through FreshMvvmResolverExtensions. Each
 * resolution runs inside StartedApp.OnMainThread, and the result is returned to the test thread
 * for the asserts.
 */
using System;
using FreshMvvm;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.UI.Pickers.Models;
using Landalin.Calberix.GreenUp.UI.Pickers.PageModels;
using Landalin.Calberix.GreenUp.UI.Popups.Models;
using Landalin.Calberix.GreenUp.UI.Popups.PageModels;
using Landalin.Calberix.GreenUp.UI.Screens.PageModels;
using Xunit;

namespace GreenUp.Tests
{
    /// <summary>
    /// The collection attribute makes xUnit pass every class in this collection one shared
    /// StartedApp instance through the constructor.
    /// </summary>
    [Collection(StartedAppCollection.Name)]
    public class PageTests
    {
        private readonly StartedApp _app;

        public PageTests(StartedApp app) { _app = app; }

        /// <summary>
        /// Every screen registered, in the menu or navigated to, and every popup the UI service shows, is built by its
        /// page model with the model bound.
        /// </summary>
        [Theory]
        [InlineData(typeof(EliotLoginPageModel))]
        [InlineData(typeof(LoadCurrentStationPageModel))]
        [InlineData(typeof(AddStationPageModel))]
        [InlineData(typeof(ErrorPageModel))]
        [InlineData(typeof(HomePageModel))]
        [InlineData(typeof(MyStationsPageModel))]
        [InlineData(typeof(ComsumptionPageModel))]
        [InlineData(typeof(StationsSettingsPageModel))]
        [InlineData(typeof(CGUPageModel))]
        [InlineData(typeof(StationInfoPageModel))]
        [InlineData(typeof(CompletePageModel))]
        [InlineData("Landalin.Calberix.GreenUp.UI.Screens.PageModels.SynchronizingPageModel")]
        public void ScreensAreBuiltWithTheirModel(object pageModel)
        {
            // Each data row is either a Type or a full type name. A name is looked up in the
            // assembly that holds HomePageModel, and passing true makes a name that is not found
            // throw instead of returning null.
            var pageModelType = pageModel as Type ?? typeof(HomePageModel).Assembly.GetType((string)pageModel, true);
            // OnMainThread hands back the lambda's result. The null argument means the page model
            // gets no init data.
            var page = _app.OnMainThread(() => FreshPageModelResolver.ResolvePageModel(pageModelType, null));

            // The expected page name comes from the model name: for example ComsumptionPageModel
            // gives ComsumptionPage, so the check follows the model names exactly as they are
            // spelled.
            Assert.Equal(pageModelType.Name.Replace("PageModel", "Page"), page.GetType().Name);
            Assert.IsType(pageModelType, page.BindingContext);
            // The cast is safe only because the line before has already asserted the context's
            // type.
            Assert.Same(page, ((FreshBasePageModel)page.BindingContext).CurrentPage);
        }

        [Fact]
        public void PopupsAreBuiltWithTheirModel()
        {
            // OnMainThread takes a lambda that returns a value, which is why the block ends with
            // return true.
            _app.OnMainThread(() =>
            {
                // Some popups are given a model object as their data, and the rest resolve with
                // the default null.
                Check<OhohPopupPageModel>(new OhOhPopupModel());
                Check<SimpleConfirmationPopupPageModel>(new SimpleConfirmationPopupModel());
                Check<LoadingPopupPageModel>();
                Check<DeleteValidationPageModel>();
                Check<FirmwareUpdateAvailablePageModel>();
                Check<FirmwareUpdatePageModel>();
                Check<UpdateFirmwareStepByStepPageModel>();
                Check<ListProgramPageModel>();
                // CreateNewProgramPageModel is given a BornePlanning whose ListeIntensites holds
                // 6, 10 and 16.
                Check<CreateNewProgramPageModel>(new Landalin.Calberix.GreenUp.Domain.BornePlanning { ListeIntensites = new System.Collections.Generic.List<byte> { 6, 10, 16 } });
                Check<CustomPopupPageModel>();
                Check<SamplePopupPageModel>(new SamplePopupModel());
                // ResolvePicker hands back the bound model through its out parameter. The assert
                // below compares the picker's context with that returned model, not with the
                // instance passed in.
                var picker = FreshMvvmResolverExtensions.ResolvePicker<CreatePlantPickerPageModel, CreatePlantPickerModel>(new CreatePlantPickerModel(), out var pickerModel);
                Assert.Same(pickerModel, picker.BindingContext);
                Assert.Equal("CreatePlantPickerPage", picker.GetType().Name);
                return true;
            });
        }

        /// <summary>
        /// Popups get only the page-name and context-type checks. Unlike screens, there is no
        /// CurrentPage check, and T must derive from PopupPageModelBase.
        /// </summary>
        private static void Check<T>(object data = null) where T : PopupPageModelBase
        {
            var page = FreshMvvmResolverExtensions.ResolvePopup<T>(data);
            Assert.Equal(typeof(T).Name.Replace("PageModel", "Page"), page.GetType().Name);
            Assert.IsType<T>(page.BindingContext);
        }
    }
}
