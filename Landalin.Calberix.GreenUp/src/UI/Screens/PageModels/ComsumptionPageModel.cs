/*
 * Loads the current station from the data provider, then asks the Bluetooth provider for that
 * station's last charge report. Every displayed string is computed from the stored report each
 * time it is read, not kept in a field. For that reason LoadDataAsync raises PropertyChanged for
 * each of them once the report arrives. Costs multiply the report's peak and off-peak consumptions
 * by the prices read from the data provider at that moment.
 */
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Providers.Contracts;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    /// <summary>
    /// Last charge of the current station, as its report gives it: energy and CO2, and the cost at
    /// the peak and off-peak prices the user has entered (a missing price counts as 0).
    /// </summary>
    public class ComsumptionPageModel : PageModelBase
    {
        #region CTOR
        private readonly IDataProvider _dataProvider;
        private readonly IBluetoothProvider _bluetoothProvider;

        public ComsumptionPageModel(IDataProvider dataProvider, IBluetoothProvider bluetoothProvider)
        {
            _dataProvider = dataProvider;
            _bluetoothProvider = bluetoothProvider;
        }
        #endregion

        #region Properties
        private StationEntity _currentStation;
        public StationEntity CurrentStation
        {
            get => _currentStation;
            set
            {
                _currentStation = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Null until LoadDataAsync has fetched a report; until then every display property below
        /// gives null.
        /// </summary>
        private RapportCharge _rapport;

        public string LastChargeConsumption => _rapport == null ? null : $"{_rapport.Energy} kWh";
        /// <summary>
        /// Sum of both costs, e.g. 3 kWh peak at 0.20 (0.60) plus 5 kWh off-peak at 0.15 (0.75)
        /// gives "1.35".
        /// </summary>
        public string LastChargeCost => _rapport == null ? null : $"{FullRate + CheapRate:0.00}";
        public string LastChargeCo2 => _rapport == null ? null : $"{_rapport.Co2} g";
        public string FullRateComsumption => _rapport == null ? null : $"{_rapport.HP_ConsommationHoraire} kWh";
        public string FullRateCost => _rapport == null ? null : $"{FullRate:0.00}";
        public string CheapRateComsumption => _rapport == null ? null : $"{_rapport.HC_ConsommationHoraire} kWh";
        public string CheapRateCost => _rapport == null ? null : $"{CheapRate:0.00}";

        /// <summary>
        /// Reads _rapport without a null check, so it may only be used behind the _rapport == null
        /// guards above.
        /// </summary>
        private double FullRate => _rapport.HP_ConsommationHoraire * (_dataProvider.PeakPrice ?? 0);
        private double CheapRate => _rapport.HC_ConsommationHoraire * (_dataProvider.OffPeakPrice ?? 0);
        #endregion

        #region Lifecycle
        public override async Task LoadDataAsync()
        {
            CurrentStation = _dataProvider.CurrentStation;
            // Without a current station nothing is fetched and no change is announced.
            if (CurrentStation == null)
                return;

            _rapport = await _bluetoothProvider.GetLastChargeReport(CurrentStation);
            // The seven properties are computed, so bindings only refresh when told here.
            RaisePropertyChanged(nameof(LastChargeConsumption));
            RaisePropertyChanged(nameof(LastChargeCost));
            RaisePropertyChanged(nameof(LastChargeCo2));
            RaisePropertyChanged(nameof(FullRateComsumption));
            RaisePropertyChanged(nameof(FullRateCost));
            RaisePropertyChanged(nameof(CheapRateComsumption));
            RaisePropertyChanged(nameof(CheapRateCost));
        }
        #endregion
    }
}
