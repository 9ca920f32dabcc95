/*
 * Builds station frames with BluetoothCommand and compares them with fixed byte arrays. It then
 * checks that replies are decoded only when their CRC and header match, and round-trips the byte
 * forms of BornePlanning and RapportCharge. Each test stands alone, with no fixture or shared
 * state.
 */
using System;
using System.Linq;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Xunit;

namespace GreenUp.Tests
{
    /// <summary>
    /// The station frame: 01 | function | register | data | FF | CRC high byte, CRC low byte.
    /// </summary>
    public class ProtocolTests
    {
        [Fact]
        public void FramesCarryTheirCrcHighByteFirst()
        {
            // A read carries no data, so FF follows the register directly, and the two CRC bytes
            // close the frame.
            Assert.Equal(new byte[] { 0x01, 0x04, 0x04, 0xFF, 0x99, 0x02 },
                new BluetoothCommand<byte[]>(CodesFonction.Read, CodesRegistre.VersionFirmware).BuildTrameCommand());
            // The lambda turns the value into the data bytes, here the single byte of
            // EtatBorne.Actif.
            Assert.Equal(new byte[] { 0x01, 0x05, 0x15, 0x01, 0xFF, 0x18, 0x49 },
                new BluetoothCommand<EtatBorne>(CodesFonction.Write, CodesRegistre.EtatBorne, EtatBorne.Actif).BuildTrameCommand(e => new[] { (byte)e }));
            // The special function puts its CodeSpecialRegistre value in the register slot through
            // a cast to CodesRegistre.
            Assert.Equal(new byte[] { 0x01, 0x03, 0x01, 0x01, 0xFF, 0x94, 0x09 },
                new BluetoothCommand<PingValue>(CodesFonction.Special, (CodesRegistre)CodeSpecialRegistre.Ping, PingValue.ClientValue).BuildTrameCommand(v => new[] { (byte)v }));
        }

        [Fact]
        public void ReplyDataIsDecodedOnlyWhenItsCrcAndHeaderMatch()
        {
            var command = new BluetoothCommand<BorneFirmwareVersion>(CodesFonction.Read, CodesRegistre.VersionFirmware);
            // A command carrying 1, 1, 44 for the same register builds the frame a station's reply
            // would have.
            var reply = new BluetoothCommand<byte[]>(CodesFonction.Read, CodesRegistre.VersionFirmware, new byte[] { 1, 1, 44 }).BuildTrameCommand(d => d);

            Assert.Equal(new byte[] { 1, 1, 44 }, command.GetDataFromTrameResult(reply, d => d));

            var corrupted = reply.ToArray();
            // Index 4 is the second data byte, since the frame starts with 01, the function and
            // the register. Flipping one bit there breaks the CRC check.
            corrupted[4] ^= 0x01;
            Assert.Throws<BluetoothTrameFormatIncorrect>(() => command.GetDataFromTrameResult(corrupted, d => d));

            var otherRegister = new BluetoothCommand<byte[]>(CodesFonction.Read, CodesRegistre.VersionHardware, new byte[] { 1 }).BuildTrameCommand(d => d);
            // A valid frame for another register fails with a different exception than a bad CRC,
            // so the two failures can be told apart.
            Assert.Throws<BluetoothTrameResultIncorrect>(() => command.GetDataFromTrameResult(otherRegister, d => d));
        }

        [Fact]
        public void PlanningBytesRoundTrip()
        {
            var planning = new BornePlanning
            {
                JoursDebut = new[] { JoursSemaine.Lundi, JoursSemaine.Mercredi },
                HeureDebut = 22,
                QuartHeureDebut = 2,
                HeureFin = 6,
                QuartHeureFin = 0,
                Intensite = 16
            };

            // Monday and Wednesday start at 22:00 plus two quarters and end at 06:00, so the end
            // comes before the start.
            var bytes = planning.BuildBytes();

            // An end before the start moves each end day to the next day.
            Assert.Equal(new byte[] { 1, 3, 35, 22, 2, 2, 4, 35, 6, 0, 16 }, bytes);
            var read = new BornePlanning().BuildFromBytes(bytes);
            Assert.Equal(planning.JoursDebut, read.JoursDebut);
            // The end days are derived on read: Monday and Wednesday become Tuesday and Thursday.
            Assert.Equal(new[] { JoursSemaine.Mardi, JoursSemaine.Jeudi }, read.JoursFin);
            Assert.Equal((22, 2, 6, 0, 16), (read.HeureDebut, read.QuartHeureDebut, read.HeureFin, read.QuartHeureFin, read.Intensite));
            // FullCharge is false because this planning has an end time.
            Assert.False(read.FullCharge);
        }

        [Fact]
        public void PlanningFullChargeHasNoEndTime()
        {
            var read = new BornePlanning().BuildFromBytes(new byte[] { 5, 35, 8, 1, 0, 35, 0, 0, 10 });

            Assert.True(read.FullCharge);
            Assert.Equal(new[] { JoursSemaine.Full }, read.JoursFin);
            Assert.Equal(10, read.Intensite);
            // A three-byte input is too short for a planning, and BuildFromBytes gives null rather
            // than throwing.
            Assert.Null(new BornePlanning().BuildFromBytes(new byte[] { 1, 2, 3 }));
        }

        [Fact]
        public void ChargeReportGivesEnergyAndCo2()
        {
            // 2 h 30 at 3.1 kW peak, 1 h 15 at 2.0 kW off-peak.
            var rapport = new RapportCharge().BuildFromBytes(new byte[] { 2, 30, 1, 15, 0x0C, 0x1C, 0x07, 0xD0 });

            // Peak consumption is 2.5 h × 3.1 kW = 7.75.
            Assert.Equal(7.75, rapport.HP_ConsommationHoraire);
            // Off-peak consumption is 1.25 h × 2.0 kW = 2.5.
            Assert.Equal(2.5, rapport.HC_ConsommationHoraire);
            // The two parts add to 10.25, and Energy is asserted as 10.2.
            Assert.Equal(10.2m, rapport.Energy);
            Assert.Equal(3427m, rapport.Co2);
            // Building the bytes back gives the same eight bytes that were read.
            Assert.Equal(new byte[] { 2, 30, 1, 15, 0x0C, 0x1C, 0x07, 0xD0 }, rapport.BuildBytes());
        }
    }
}
