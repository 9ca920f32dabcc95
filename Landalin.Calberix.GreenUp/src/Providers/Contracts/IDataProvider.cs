/*
 * Shared app state kept in one place: the current station and the station list, culture choices,
 * prices, the user's country, and terms-of-use versions and acceptance. Nullable properties allow
 * an unset state, so readers must handle null before using the value.
 */
using System.Collections.Generic;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;

namespace Landalin.Calberix.GreenUp.Providers.Contracts
{
    public interface IDataProvider
    {
        int? LastCguVersion { get; set; }
        int? CurrentCguVersion { get; set; }
        bool? MyStationsReloadNeeded { get; set; }
        StationEntity CurrentStation { get; set; }
        AvailableLanguages CurrentCulture { get; set; }
        ICollection<AvailableLanguages> AllCulture { get; }
        ICollection<StationEntity> StationList { get; set; }
        float? OffPeakPrice { get; set; }
        float? PeakPrice { get; set; }
        string UserCountry { get; set; }
        bool? CguAccepted { get; set; }

        string GetFileStringFromLocalCulture();
    }
}
