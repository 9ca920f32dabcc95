/*
 * Data holder describing one station for display: key, name, description, power level, state and a
 * selection flag. The properties just read and write their values with no validation or change
 * notification.
 */
using Landalin.Calberix.GreenUp.Helpers.Enum;

namespace Landalin.Calberix.GreenUp.UI.Screens.Models
{
    public class StationModel
    {
        private string stationKey;
        private string stationName;
        private EnumHelper.PowerLevel _powerLevel;
        private EnumHelper.StationState stationState;

        public string StationKey
        {
            get { return stationKey; }
            set { stationKey = value; }
        }

        public string StationName
        {
            get { return stationName; }
            set { stationName = value; }
        }

        public string Description { get; set; }

        public EnumHelper.PowerLevel PowerLevel
        {
            get { return _powerLevel; }
            set { _powerLevel = value; }
        }

        public EnumHelper.StationState StationState
        {
            get { return stationState; }
            set { stationState = value; }
        }

        /// <summary>
        /// Computed on every read from StationName with current-culture upper-casing, so "Garage"
        /// becomes "GARAGE"; a null StationName makes the read throw NullReferenceException.
        /// </summary>
        public string NameToUpper => StationName.ToUpper();

        public bool IsSelected { get; set; }
    }
}
