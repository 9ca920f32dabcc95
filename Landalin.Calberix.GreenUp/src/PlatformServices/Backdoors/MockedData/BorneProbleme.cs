/*
 * Builds sample charging-station entities that sit in fault states, for use as mocked data. Each
 * of the three static factory methods returns a fresh StationEntity from a full object
 * initializer, so nested values such as Planning, RapportDerniereCharge, the CourantCharge list
 * and the day arrays are never shared between results. The methods hold no state and need no call
 * order. Apart from the Guid DeviceId, they differ only in DeviceName, ScanningName,
 * DeviceAddress, ChargeStatus and ErrorCodification. A change to any other value has to be made in
 * all three to keep them alike.
 */
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;
using System;
using System.Collections.Generic;

namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors.MockedData
{
    /// <summary>
    /// Sample stations in fault states. Each method builds a new entity per call, so callers can
    /// change one without touching another.
    /// </summary>
    public static class BorneProbleme
    {
        /// <summary>
        /// Station with a resettable locking fault: ChargeStatus ErreurResetable together with
        /// ErreurCodification.ProblemeVerrouillage.
        /// </summary>
        public static StationEntity ProblemReset()
        {
            // DeviceId is a new Guid on every call, so two calls never yield the same id.
            // DeviceAddress differs between the three fault stations, while HardwareId is the same
            // for all of them.
            return new StationEntity()
            {
                DeviceId = Guid.NewGuid().ToString(),
                DeviceName = "[Mock] Reset",
                ScanningName = "[Mock] Reset",
                DeviceAddress = HexadecimalHelper.HexStringToByteArray("D4CA6EB12627"),
                HardwareId = HexadecimalHelper.HexStringToByteArray("D4CA6EB11620"),
                NumeroSerie = 6,
                ReferenceBorne = ReferenceBorne.P37_31_poste,
                NumeroTracabilite = new NumeroTracabilite() { FirstNumber = 17, SecondNumber = 53 },
                VersionLogicielle = new BorneFirmwareVersion() { MajorVersion = 1, MinorVersion = 0, BuildVersion = 8 },
                VersionMaterielle = new BorneHardwareVersion() { BuildVersion = 1, MajorVersion = 1, MinorVersion = 0 },
                PresenceKitCom = true,
                AutomationCapacity = AutomationModeCapacities.HP_HC,
                AssociationCode = "12346",
                ChargeStatus = ChargeStatus.ErreurResetable,
                ErrorCodification = ErreurCodification.ProblemeVerrouillage,
                EtatBorne = EtatBorne.Actif,
                ModeCharge = ModeCharge.Auto_HP_HC,
                ReseauWifi = "hello",
                ClefWifi = "world",
                CourantCharge = new List<byte>() { 10, 13, 14, 19 },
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
                    HC_NombreHeure = 3,
                    HC_NombreMinutes = 42,
                    HC_Consommation = 52.37,
                    HP_NombreHeure = 1,
                    HP_NombreMinutes = 27,
                    HP_Consommation = 16.42
                }
            };
        }

        /// <summary>
        /// Same data as ProblemReset except for the name, the address and ChargeStatus
        /// ErreurNonResetable. Keeping the same error code means the only thing that differs
        /// between the two is whether the fault can be reset.
        /// </summary>
        public static StationEntity ProblemNonReset()
        {
            // DeviceAddress here is D4 CA 6E B1 36 27. It differs from ProblemReset (0x26) and
            // ProblemFirmwareUpdate (0x46) only in the fifth byte, and from BuildSampleData1
            // (0x16) in that same byte. BuildSampleData2 uses D4 CA 6E B1 16 20, which differs
            // from BuildSampleData1 in the last byte. Keep these addresses distinct when adding
            // another sample. None of the three fault stations sets CourantAssigne, unlike both
            // SampleData stations, so it keeps whatever default StationEntity gives it.
            return new StationEntity()
            {
                DeviceId = Guid.NewGuid().ToString(),
                DeviceName = "[Mock] Non Reset",
                ScanningName = "[Mock] Non Reset",
                DeviceAddress = HexadecimalHelper.HexStringToByteArray("D4CA6EB13627"),
                HardwareId = HexadecimalHelper.HexStringToByteArray("D4CA6EB11620"),
                NumeroSerie = 6,
                ReferenceBorne = ReferenceBorne.P37_31_poste,
                NumeroTracabilite = new NumeroTracabilite() { FirstNumber = 17, SecondNumber = 53 },
                VersionLogicielle = new BorneFirmwareVersion() { MajorVersion = 1, MinorVersion = 0, BuildVersion = 8 },
                VersionMaterielle = new BorneHardwareVersion() { BuildVersion = 1, MajorVersion = 1, MinorVersion = 0 },
                PresenceKitCom = true,
                AutomationCapacity = AutomationModeCapacities.HP_HC,
                AssociationCode = "12346",
                ChargeStatus = ChargeStatus.ErreurNonResetable,
                ErrorCodification = ErreurCodification.ProblemeVerrouillage,
                EtatBorne = EtatBorne.Actif,
                ModeCharge = ModeCharge.Auto_HP_HC,
                ReseauWifi = "hello",
                ClefWifi = "world",
                CourantCharge = new List<byte>() { 10, 13, 14, 19 },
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
                    HC_NombreHeure = 3,
                    HC_NombreMinutes = 42,
                    HC_Consommation = 52.37,
                    HP_NombreHeure = 1,
                    HP_NombreMinutes = 27,
                    HP_Consommation = 16.42
                }
            };
        }

        /// <summary>
        /// Resettable fault whose error code is WaitingFirmwareUpdate rather than a locking
        /// problem. Use this one to reach the firmware-update path from a fault state.
        /// </summary>
        public static StationEntity ProblemFirmwareUpdate()
        {
            // This is the only fault sample whose ErrorCodification is not ProblemeVerrouillage.
            // Its ChargeStatus is ErreurResetable, the same as ProblemReset. ProblemNonReset
            // differs from ProblemReset only in ChargeStatus, and this one differs from
            // ProblemReset only in the error code. Its planning matches the other two: start days
            // Lundi, Mercredi and Vendredi with HeureDebut 20 and QuartHeureDebut 3; end days
            // Mardi, Jeudi and Samedi with HeureFin 5 and QuartHeureFin 2; and Intensite 10, the
            // first entry of CourantCharge {10, 13, 14, 19}.
            return new StationEntity()
            {
                DeviceId = Guid.NewGuid().ToString(),
                DeviceName = "[Mock] Erreur Firmware Update",
                ScanningName = "[Mock] Erreur Firmware Update",
                DeviceAddress = HexadecimalHelper.HexStringToByteArray("D4CA6EB14627"),
                HardwareId = HexadecimalHelper.HexStringToByteArray("D4CA6EB11620"),
                NumeroSerie = 6,
                ReferenceBorne = ReferenceBorne.P37_31_poste,
                NumeroTracabilite = new NumeroTracabilite() { FirstNumber = 17, SecondNumber = 53 },
                VersionLogicielle = new BorneFirmwareVersion() { MajorVersion = 1, MinorVersion = 0, BuildVersion = 8 },
                VersionMaterielle = new BorneHardwareVersion() { BuildVersion = 1, MajorVersion = 1, MinorVersion = 0 },
                PresenceKitCom = true,
                AutomationCapacity = AutomationModeCapacities.HP_HC,
                AssociationCode = "12346",
                ChargeStatus = ChargeStatus.ErreurResetable,
                ErrorCodification = ErreurCodification.WaitingFirmwareUpdate,
                EtatBorne = EtatBorne.Actif,
                ModeCharge = ModeCharge.Auto_HP_HC,
                ReseauWifi = "hello",
                ClefWifi = "world",
                CourantCharge = new List<byte>() { 10, 13, 14, 19 },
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
                    HC_NombreHeure = 3,
                    HC_NombreMinutes = 42,
                    HC_Consommation = 52.37,
                    HP_NombreHeure = 1,
                    HP_NombreMinutes = 27,
                    HP_Consommation = 16.42
                }
            };
        }
    }
}
