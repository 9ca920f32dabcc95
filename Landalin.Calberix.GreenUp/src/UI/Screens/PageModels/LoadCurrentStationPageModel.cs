using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    /// <summary>
    /// First screen of a signed-in user: the saved stations are brought in step with the account,
    /// then the app opens on the main screen when a current station is saved, else on adding one.
    /// </summary>
    public class LoadCurrentStationPageModel : PageModelBase
    {
        #region CTOR
        private readonly INavigationService _navigationService;
        private readonly IEliotAccountService _eliotAccountService;
        private readonly IDataProvider _dataProvider;
        private readonly IStationService _stationService;

        public LoadCurrentStationPageModel(INavigationService navigationService, IEliotAccountService eliotAccountService,
                                           IDataProvider dataProvider, IStationService stationService)
        {
            _navigationService = navigationService;
            _eliotAccountService = eliotAccountService;
            _dataProvider = dataProvider;
            _stationService = stationService;
        }
        #endregion

        #region Lifecycle
        /// <summary>
        /// A failed refresh still leaves this screen: the error is reported by PageModelBase and
        /// the choice is made on the stations already saved.
        /// </summary>
        public override async Task LoadDataAsync()
        {
            try
            {
                await CacheHelper.CacheStationsRefresh(_navigationService, _eliotAccountService, _dataProvider, _stationService);
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => NavigationHelper.FirstNavigation(this));
            }
        }
        #endregion
    }
}
