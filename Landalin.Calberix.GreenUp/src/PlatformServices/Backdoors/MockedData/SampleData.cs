/*
 * Supplies two fixed, fake station records for use without real hardware. Each builder creates a
 * new StationEntity on every call, so a caller can change the object it gets without affecting
 * later calls. The two records differ in identity, charge status, error codification, charge mode,
 * available currents, planning and last charge report, which gives contrasting cases to work with.
 */
using System;
using System.Collections.Generic;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;

namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors.MockedData
{
    public static class SampleData
    {
        /// <summary>
        /// First sample: DeviceId is null and the device address differs from the hardware id. Its
        /// assigned current 13 is one of the listed charge currents 10, 13, 14 and 19. The planning
        /// is not a full charge and names both start days and end days, with the end hour 5 lower
        /// than the start hour 20.
        /// </summary>
        public static StationEntity BuildSampleData1()
        {
            // Both names carry a "[MOCK]" prefix, and the firmware and hardware versions are the
            // same as in the second sample.
            return new StationEntity()
            {
                DeviceId = null,
                DeviceName = "[MOCK] 059003-000001",
                ScanningName = "[MOCK] 059003-000001",
                DeviceAddress = HexadecimalHelper.HexStringToByteArray("D4CA6EB11627"),
                HardwareId = HexadecimalHelper.HexStringToByteArray("D4CA6EB11620"),
                NumeroSerie = 6,
                ReferenceBorne = ReferenceBorne.P37_31_poste,
                NumeroTracabilite = new NumeroTracabilite() { FirstNumber = 17, SecondNumber = 53 },
                VersionLogicielle = new BorneFirmwareVersion() { MajorVersion = 1, MinorVersion = 0, BuildVersion = 8 },
                VersionMaterielle = new BorneHardwareVersion() { BuildVersion = 1, MajorVersion = 1, MinorVersion = 0 },
                PresenceKitCom = true,
                AutomationCapacity = AutomationModeCapacities.HP_HC,
                AssociationCode = "12346",
                ChargeStatus = ChargeStatus.BrancheEnAttente_StartStop,
                ErrorCodification = ErreurCodification.NoError,
                EtatBorne = EtatBorne.Actif,
                ModeCharge = ModeCharge.Auto_HP_HC,
                ReseauWifi = "hello",
                ClefWifi = "world",
                CourantCharge = new List<byte>() { 10, 13, 14, 19 },
                CourantAssigne = 13,
                Planning = new BornePlanning()
                {
                    FullCharge = false,
                    JoursDebut = new[] { JoursSemaine.Lundi, JoursSemaine.Mercredi, JoursSemaine.Vendredi },
                    HeureDebut = 20, QuartHeureDebut = 3,
                    JoursFin = new[] { JoursSemaine.Mardi, JoursSemaine.Jeudi, JoursSemaine.Samedi },
                    HeureFin = 5, QuartHeureFin = 2,
                    Intensite = 10
                },
                RapportDerniereCharge = new RapportCharge()
                {
                    HC_NombreHeure = 1,
                    HC_NombreMinutes = 30,
                    HC_Consommation = 52.37,
                    HP_NombreHeure = 1,
                    HP_NombreMinutes = 20,
                    HP_Consommation = 16.42
                }
            };
        }

        /// <summary>
        /// Second sample: DeviceId is a fresh GUID string on each call, and the device address
        /// equals the hardware id. Its assigned current 16 is in the list 8, 16, 20 and 32. The
        /// planning is a full charge with end hour and quarter at 0 and JoursFin not assigned. The
        /// last charge report has zero HP hours, minutes and consumption.
        /// </summary>
        public static StationEntity BuildSampleData2()
        {
            return new StationEntity()
            {
                DeviceId = Guid.NewGuid().ToString(),
                DeviceName = "[MOCK] 059003-000002",
                ScanningName = "[MOCK] 059003-000002",
                DeviceAddress = HexadecimalHelper.HexStringToByteArray("D4CA6EB11620"),
                HardwareId = HexadecimalHelper.HexStringToByteArray("D4CA6EB11620"),
                NumeroSerie = 7,
                ReferenceBorne = ReferenceBorne.P37_31_poste,
                NumeroTracabilite = new NumeroTracabilite() { FirstNumber = 16, SecondNumber = 53 },
                VersionLogicielle = new BorneFirmwareVersion() { MajorVersion = 1, MinorVersion = 0, BuildVersion = 8 },
                VersionMaterielle = new BorneHardwareVersion() { BuildVersion = 1, MajorVersion = 1, MinorVersion = 0 },
                PresenceKitCom = true,
                AutomationCapacity = AutomationModeCapacities.HP_HC,
                AssociationCode = "12345",
                ChargeStatus = ChargeStatus.EnCharge,
                ErrorCodification = ErreurCodification.ProblemeVerrouillage,
                EtatBorne = EtatBorne.Actif,
                ModeCharge = ModeCharge.Planned,
                ReseauWifi = "hello",
                ClefWifi = "world",
                CourantCharge = new List<byte>() { 8, 16, 20, 32 },
                CourantAssigne = 16,
                Planning = new BornePlanning()
                {
                    JoursDebut = new[] { JoursSemaine.Lundi, JoursSemaine.Mercredi, JoursSemaine.Vendredi },
                    FullCharge = true,
                    HeureDebut = 20, QuartHeureDebut = 3,
                    HeureFin = 0, QuartHeureFin = 0,
                    Intensite = 8
                },
                RapportDerniereCharge = new RapportCharge()
                {
                    HC_NombreHeure = 0,
                    HC_NombreMinutes = 14,
                    HC_Consommation = 1.533,
                    HP_NombreHeure = 0,
                    HP_NombreMinutes = 0,
                    HP_Consommation = 0.000
                }
            };
        }
    }
}
