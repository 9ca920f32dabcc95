/*
 * Keeps the station cache in the data provider in step with the modules reported by the remote
 * account. CacheStationsRefresh stores its services in static fields, fetches the modules when
 * connected, converts each to a StationEntity and passes them to UpdateCacheWithListEliot, which
 * matches stations by DeviceId only. The private methods read those static fields, so they depend
 * on CacheStationsRefresh having set them first.
 */
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Services.Contracts;
using MvvmHelpers;
using System.Linq;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using System.Collections.Generic;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using FreshMvvm;

namespace Landalin.Calberix.GreenUp.Helpers
{
    public static class CacheHelper
    {
        private static INavigationService _navigationService;
        private static IEliotAccountService _eliotAccountService;
        private static IDataProvider _dataProvider;
        private static IStationService _stationService;

        /// <summary>
        /// Matching uses StationEntity.Equals: an equal current station is replaced by the
        /// argument, and in the list the equal entry is removed and the argument appended last, or
        /// just appended if none matched, before the list is assigned back to the provider.
        /// </summary>
        public static void UpdateStation(StationEntity station)
        {
            var dataProvider = FreshIOC.Container.Resolve<IDataProvider>();
            if (dataProvider.CurrentStation != null && dataProvider.CurrentStation.Equals(station))
                dataProvider.CurrentStation = station;
            var stationList = dataProvider.StationList;
            stationList.Remove(station);
            stationList.Add(station);
            dataProvider.StationList = stationList;
        }


        public static async System.Threading.Tasks.Task CacheStationsRefresh(INavigationService navigationService, IEliotAccountService eliotAccountService, IDataProvider dataProvider, IStationService stationService)
        {
            _navigationService = navigationService;
            _eliotAccountService = eliotAccountService;
            _dataProvider = dataProvider;
            _stationService = stationService;

            if (await _eliotAccountService.IsConnected())
            {
                var stationListFromEliot = await _eliotAccountService.GetAllModule();

                UpdateCacheWithListEliot(ToStationEntities(stationListFromEliot));
            }
            // Runs whether or not the account is connected.
            _stationService.CleanCache();
        }

        private static void UpdateCacheWithListEliot(ObservableRangeCollection<StationEntity> stationsFromEliot)
        {
            var savedStationEntities = _stationService.GetSavedStationEntities();

            foreach (var stationFromEliot in stationsFromEliot)
            {
                if (savedStationEntities.All(x => x.DeviceId != stationFromEliot.DeviceId))
                    _stationService.AddStationEntityToDataProvider(stationFromEliot);
            }

            // The saved list is read again so the stations added just above are included; any
            // saved DeviceId absent from the remote list is removed, so an empty remote list
            // empties the cache.
            foreach (var stationFromCache in _stationService.GetSavedStationEntities())
            {
                if (stationsFromEliot.All(x => x.DeviceId != stationFromCache.DeviceId))
                    _stationService.RemoveStationEntityFromDataProvider(stationFromCache, false);
            }
        }

        private static ObservableRangeCollection<StationEntity> ToStationEntities(ObservableRangeCollection<DeviceModel> devices)
        {
            var stations = new ObservableRangeCollection<StationEntity>();

            foreach (var device in devices)
            {
                stations.Add(device.ToStationEntity());
            }

            return stations;
        }
    }
}
