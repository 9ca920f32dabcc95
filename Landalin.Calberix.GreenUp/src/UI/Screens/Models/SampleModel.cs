/*
 * Plain holder for command and device strings, a list of stations and the chosen one; the nested
 * station type keeps a name, raw address bytes and an object-typed platform identifier.
 */
using System.Collections.ObjectModel;

namespace Landalin.Calberix.GreenUp.UI.Screens.Models
{
    public class SampleModel
    {
        public string CommandToSend { get; set; }

        public string DeviceToSend { get; set; }

        public ObservableCollection<SampleStationModel> Stations { get; set; }

        public SampleStationModel SelectedStation { get; set; }

        public SampleModel()
        {
            // Starting with an empty collection keeps Stations non-null unless a caller assigns
            // null.
            Stations = new ObservableCollection<SampleStationModel>();
        }

        public class SampleStationModel
        {
            public string StationName { get; set; }

            public byte[] StationAddress { get; set; }

            public object PlatformiOsIdentifier { get; set; }
        }
    }
}
