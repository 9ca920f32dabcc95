// Stand-in for Plugin.Geolocator (not served by NuGet here): a fixed GPS fix (GREENUP_GPS_LAT/GREENUP_GPS_LON, default Lyon) and reverse geocoding from a small table of known places.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position() { }
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>Metres.</summary>
        public double Accuracy { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public class Address
    {
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public string Locality { get; set; }
        public string PostalCode { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        /// <summary>Metres.</summary>
        double DesiredAccuracy { get; set; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
        Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null);
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public static class CrossGeolocator
    {
        /// <summary>Settable so a platform head can put its own implementation in.</summary>
        public static IGeolocator Current { get; set; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation : IGeolocator
    {
        public const double DefaultLatitude = 45.7578, DefaultLongitude = 4.8320; // Lyon, place Bellecour

        private static readonly Address[] KnownPlaces =
        {
            Place("Place Bellecour", "1", "Lyon", "69002", "France", "FR", 45.7578, 4.8320),
            Place("Rue de Rivoli", "1", "Paris", "75001", "France", "FR", 48.8641, 2.3320),
            Place("Quai du Port", "2", "Marseille", "13002", "France", "FR", 43.2961, 5.3699),
            Place("Place du Capitole", "1", "Toulouse", "31000", "France", "FR", 43.6045, 1.4440),
            Place("Grand-Place", "1", "Bruxelles", "1000", "Belgium", "BE", 50.8467, 4.3525),
            Place("Puerta del Sol", "1", "Madrid", "28013", "Spain", "ES", 40.4169, -3.7035),
            Place("Piazza Venezia", "1", "Roma", "00186", "Italy", "IT", 41.8960, 12.4823),
            Place("Praça do Comércio", "1", "Lisboa", "1100-148", "Portugal", "PT", 38.7075, -9.1364),
            Place("Dam", "1", "Amsterdam", "1012 JS", "Netherlands", "NL", 52.3731, 4.8926),
        };

        public double DesiredAccuracy { get; set; } = 100;

        /// <summary>Whether the device's location service is on; true unless a host turns it off.</summary>
        public bool IsGeolocationEnabled { get; set; } = true;

        /// <summary>The fix is read from the environment at each call and is as accurate as asked.</summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            // Unlike the plugin, where the timeout limits the wait for a device fix, the timeout
            // is ignored here. A variable that is not a number within range throws
            // FormatException; for example, GREENUP_GPS_LAT=91 fails the ±90 check.
            return Task.FromResult(new Position(Read("GREENUP_GPS_LAT", DefaultLatitude, 90), Read("GREENUP_GPS_LON", DefaultLongitude, 180))
            {
                Accuracy = DesiredAccuracy,
                Timestamp = DateTimeOffset.Now
            });
        }

        /// <summary>One address: the known place nearest to the position.</summary>
        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null)
        {
            if (position == null) throw new ArgumentNullException(nameof(position));
            // Unlike the plugin, which asks the platform geocoder and may return several addresses
            // or none, this always returns one table entry, however far away it is, and ignores
            // mapKey. A position in Tokyo still resolves to one of the European places.
            var nearest = KnownPlaces.OrderBy(p => Distance(p.Latitude, p.Longitude, position.Latitude, position.Longitude)).First();
            return Task.FromResult<IEnumerable<Address>>(new[] { Place(nearest.Thoroughfare, nearest.SubThoroughfare, nearest.Locality,
                nearest.PostalCode, nearest.CountryName, nearest.CountryCode, nearest.Latitude, nearest.Longitude) });
        }

        private static double Read(string name, double fallback, double limit)
        {
            var text = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrWhiteSpace(text)) return fallback;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) || Math.Abs(value) > limit)
                throw new FormatException($"{name}='{text}' is not a coordinate within ±{limit}.");
            return value;
        }

        /// <summary>Great-circle distance in km (haversine).</summary>
        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        private static Address Place(string street, string number, string city, string zip, string country, string code, double lat, double lon) =>
            new Address { Thoroughfare = street, SubThoroughfare = number, Locality = city, PostalCode = zip, CountryName = country, CountryCode = code, Latitude = lat, Longitude = lon };
    }
}
