/*
 * Checks that a station from the mocked data, turned into the account's device model and back into
 * a station entity, keeps every field the app reads from it, and that the model gives the
 * station's address as a MAC string.
 */
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors.MockedData;
using Xunit;

namespace GreenUp.Tests
{
    public class StationMappingTests
    {
        [Fact]
        public void StationSurvivesTheTripThroughTheAccountModel()
        {
            var station = BorneOn.ModeOff();

            var device = DeviceModel.FromStationEntity(station, "plant-1");
            var back = device.ToStationEntity();

            // The model holds the address as colon-separated upper-case hex; the expected text is
            // the one the ModeOff station yields.
            Assert.Equal("D4:CA:6E:B1:16:37", device.MacAddress);
            Assert.Equal(station.DeviceId, back.DeviceId);
            // The plant id comes from the second argument of FromStationEntity, not from the
            // station itself.
            Assert.Equal("plant-1", back.PlantId);
            Assert.Equal(station.NumeroSerie, back.NumeroSerie);
            Assert.Equal(station.DeviceName, back.DeviceName);
            Assert.Equal(station.ScanningName, back.ScanningName);
            Assert.Equal(station.ReferenceBorne, back.ReferenceBorne);
            // Traceability number and firmware version are compared as text, so the test passes
            // when the round trip builds new objects that print the same.
            Assert.Equal(station.NumeroTracabilite.ToString(), back.NumeroTracabilite.ToString());
            Assert.Equal(station.VersionLogicielle.ToString(), back.VersionLogicielle.ToString());
            Assert.Equal(station.DeviceAddress, back.DeviceAddress);
            Assert.Equal(station.PresenceKitCom, back.PresenceKitCom);
        }
    }
}
