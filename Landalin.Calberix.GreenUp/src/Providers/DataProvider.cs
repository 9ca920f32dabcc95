/*
 * Stores the app's preferences and cached data through the settings service, each under its own
 * string key. Simple values are stored as they are, while the current station and the station list
 * are stored as JSON strings that are rebuilt on every read. The terms version is different: it is
 * parsed once from an embedded XML resource chosen by the current culture, then kept in memory.
 * Most getters return null when the settings service is null, but CurrentStation and StationList
 * dereference it directly.
 */
using System;
using MvvmHelpers;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Newtonsoft.Json;
using Landalin.Calberix.GreenUp.Helpers;
using System.Xml.Serialization;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using System.Globalization;

namespace Landalin.Calberix.GreenUp.Providers
{
    public class DataProvider : IDataProvider
    {
        #region Variables

        /// <summary>
        /// Wraps the list so it is stored as an object with a single "value" property; StationList
        /// reads and writes this same shape.
        /// </summary>
        public class SerializableList
        {
            public ObservableRangeCollection<StationEntity> value { get; set; }
        }

        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Null until first read or set; afterwards the getter returns it without rereading the
        /// resource, even if CurrentCulture changes.
        /// </summary>
        private int? _currentCguVersion;

        #endregion
        #region Methods

        public DataProvider(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public int? LastCguVersion
        {
            get
            {
                // A stored 0 and a missing key both mean "no version" and come back as null, so
                // version 0 cannot be recorded.
                var version = _settingsService?.GetValueOrDefault<int>("CGU", 0);
                return version == 0 ? default(int?) : version;
            }
            set => _settingsService?.AddOrUpdateValue("CGU", value);
        }

        public int? CurrentCguVersion
        {
            get
            {
                if (_currentCguVersion != null)
                {
                    return _currentCguVersion;
                }

                // The resource name depends on CurrentCulture through
                // GetFileStringFromLocalCulture; the stream is only needed for parsing and is
                // disposed right after.
                var cguStream = typeof(DataProvider).GetTypeInfo().Assembly.GetManifestResourceStream(GetFileStringFromLocalCulture());
                _currentCguVersion = CguParser.GetVersion(cguStream);
                cguStream.Dispose();

                return _currentCguVersion;
            }
            set => _currentCguVersion = value;
        }

        public bool? MyStationsReloadNeeded
        {
            get => _settingsService?.GetValueOrDefault<bool>("ReloadNeeded", false);
            set => _settingsService?.AddOrUpdateValue("ReloadNeeded", value);
        }

        public string UserCountry
        {
            get => _settingsService?.GetValueOrDefault<string>("UserCountry", string.Empty);
            set => _settingsService?.AddOrUpdateValue("UserCountry", value);
        }

        public bool? CguAccepted
        {
            get => _settingsService?.GetValueOrDefault<bool>("CguAccepted", false);
            set => _settingsService?.AddOrUpdateValue("CguAccepted", value);
        }

        public StationEntity CurrentStation
        {
            get
            {
                // A missing or empty key yields null before the fallback below is considered.
                var json = _settingsService.GetValueOrDefault<string>("CurrentStation", string.Empty);
                var station = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<StationEntity>(json);

                // The stored station is kept when it has a DeviceId or when there is no list to
                // fall back on; otherwise the first listed station is persisted and returned.
                // StationList is deserialized again on each access here.
                if ((station?.DeviceId != null) || (StationList == null) || (!StationList.Any()))
                {
                    return station;
                }
                else
                {
                    CurrentStation = StationList.First();
                    return StationList.First();
                }
            }
            // Null is stored as an empty entity, whose missing DeviceId makes the getter fall back
            // to the list again.
            set => _settingsService?.AddOrUpdateValue("CurrentStation", JsonConvert.SerializeObject(value ?? new StationEntity()));
        }

        /// <summary>
        /// Lists every member of the enum, so any parsed culture name is contained in it.
        /// </summary>
        public ICollection<AvailableLanguages> AllCulture => Enum.GetValues(typeof(AvailableLanguages)).Cast<AvailableLanguages>().ToList();

        public AvailableLanguages CurrentCulture
        {
            get
            {
                var culture = _settingsService?.GetValueOrDefault("CurrentCulture", string.Empty);
                // Enum.Parse throws when the stored text is not a member name or number.
                if (!string.IsNullOrEmpty(culture))
                    return (AvailableLanguages)Enum.Parse(typeof(AvailableLanguages), culture);

                // With nothing stored, the UI culture's two-letter code is matched
                // case-sensitively against member names; if none matches, res stays at the enum's
                // zero value.
                Enum.TryParse(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, out AvailableLanguages res);
                return res;
            }
            set => _settingsService?.AddOrUpdateValue("CurrentCulture", value.ToString());
        }

        public float? OffPeakPrice
        {
            // The price defaults apply only while nothing is stored under these keys.
            get => _settingsService?.GetValueOrDefault<float>("OffPeakPrice", 0.12f);
            set => _settingsService?.AddOrUpdateValue("OffPeakPrice", value);
        }

        public float? PeakPrice
        {
            get => _settingsService?.GetValueOrDefault<float>("PeakPrice", 0.16f);
            set => _settingsService?.AddOrUpdateValue("PeakPrice", value);
        }

        public int? nbStationInCache
        {
            get => _settingsService?.GetValueOrDefault<int>("NbStationInCache", 0);
            set => _settingsService?.AddOrUpdateValue("NbStationInCache", value);
        }

        public ICollection<StationEntity> StationList
        {
            get
            {
                var json = _settingsService.GetValueOrDefault<string>("StationList", string.Empty);
                var stationList = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<SerializableList>(json);

                // The empty collection returned for a missing key is not saved; changes to any
                // returned collection persist only when assigned back through the setter.
                if (stationList == null)
                {
                    return new ObservableRangeCollection<StationEntity>();
                }
                return stationList.value;
            }
            set
            {
                // Copies into a fresh collection so any ICollection can be stored; null is stored
                // as an empty list.
                var storedList = new SerializableList
                {
                    value = new ObservableRangeCollection<StationEntity>()
                };

                if (value != null)
                {
                    storedList.value.AddRange(value);
                }

                _settingsService?.AddOrUpdateValue("StationList", JsonConvert.SerializeObject(storedList));
            }
        }

        public string GetFileStringFromLocalCulture()
        {
            // For example, a member named fr gives the resource CGU_fr.xml; "en" is used only when
            // CurrentCulture is a number that is not a defined member.
            return $"Landalin.Calberix.GreenUp.UI.Resources.Other.CGU_{(AllCulture.Contains(CurrentCulture) ? CurrentCulture.ToString() : "en")}.xml";
        }
        #endregion
    }
}
