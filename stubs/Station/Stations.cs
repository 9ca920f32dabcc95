// Stand-in for the charging stations near the phone (hardware that can't be had here): the two the host puts in reach, and the firmware releases a station recognises.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Station
{
    public static class Stations
    {
        private static readonly object Gate = new object();
        private static IReadOnlyList<ChargingStation> _two;
        private static Dictionary<Version, List<byte[]>> _releases;

        /// <summary>
        /// Puts in reach of the default adapter the host's two stations (made at the first call, the same objects after):
        /// "059001-004217" on firmware 1.0.8, which the app offers to update, and "059012-010458" on 1.1.44, which can be commissioned.
        /// </summary>
        public static IReadOnlyList<ChargingStation> PutTwoInReach()
        {
            lock (Gate)
            {
                if (_two == null)
                {
                    var older = new ChargingStation("059001-004217", "D4:CA:6E:01:42:17", new Version(1, 0, 8), 4217, 59001);
                    var newer = new ChargingStation("059012-010458", "D4:CA:6E:01:04:58", new Version(1, 1, 44), 10458, 59012);
                    newer[ChargingStation.NumeroTracabilite] = new byte[] { 19, 42 };
                    newer[ChargingStation.VersionHardware] = new byte[] { 2, 1, 0 };
                    newer[ChargingStation.PresenceKitCom] = new byte[] { 1 };
                    newer[ChargingStation.AutoModePossibilite] = new byte[] { 3 };
                    newer[ChargingStation.ChargingPointSide] = new byte[] { 1 };
                    newer[ChargingStation.CourantCharge] = new byte[] { 8, 10, 16, 20, 32, 32 };
                    newer[ChargingStation.EtatCharge] = new byte[] { 0x00 };
                    _two = new[] { older, newer };
                }
            }
            foreach (var station in _two) station.PutInReach();
            return _two;
        }

        /// <summary>
        /// The version of the release whose pages these are (in the order the bootloader took them), or null.
        /// Releases are the Intel HEX images embedded as "Station.Firmware.Vmm.mm.bb.hex".
        /// </summary>
        public static Version VersionOfImage(IList<byte[]> pages)
        {
            lock (Gate) _releases = _releases ?? LoadReleases();
            return _releases.Where(r => r.Value.Count == pages.Count && r.Value.Zip(pages, (a, b) => a.SequenceEqual(b)).All(same => same))
                .Select(r => r.Key).FirstOrDefault();
        }

        private static Dictionary<Version, List<byte[]>> LoadReleases()
        {
            var assembly = typeof(Stations).Assembly;
            var releases = new Dictionary<Version, List<byte[]>>();
            foreach (var name in assembly.GetManifestResourceNames())
            {
                var match = Regex.Match(name, @"^Station\.Firmware\.V(\d+)\.(\d+)\.(\d+)\.hex$");
                if (!match.Success) continue;
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                    releases[new Version(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value))] =
                        Pages(reader.ReadToEnd().Split('\n'));
            }
            return releases;
        }

        /// <summary>Intel HEX (data, extended segment and linear address records) to the 256-byte pages it touches, 0xFF where it writes nothing.</summary>
        private static List<byte[]> Pages(IEnumerable<string> lines)
        {
            var memory = new SortedDictionary<int, byte>();
            var upper = 0;
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.StartsWith(":")))
            {
                var record = Enumerable.Range(0, (line.Length - 1) / 2).Select(i => Convert.ToByte(line.Substring(1 + 2 * i, 2), 16)).ToArray();
                if (record.Aggregate(0, (sum, b) => sum + b) % 256 != 0) throw new InvalidDataException("Bad checksum in " + line);
                int count = record[0], address = record[1] << 8 | record[2], type = record[3];
                if (type == 0x00) for (var i = 0; i < count; i++) memory[upper + address + i] = record[4 + i];
                else if (type == 0x02) upper = (record[4] << 8 | record[5]) << 4;
                else if (type == 0x04) upper = (record[4] << 8 | record[5]) << 16;
                else if (type == 0x01) break;
            }
            return memory.Keys.GroupBy(a => a / 256).Select(g =>
            {
                var page = Enumerable.Repeat((byte)0xFF, 256).ToArray();
                foreach (var a in g) page[a % 256] = memory[a];
                return page;
            }).ToList();
        }
    }
}
