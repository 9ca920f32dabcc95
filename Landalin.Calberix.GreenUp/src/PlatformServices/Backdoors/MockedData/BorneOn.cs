/*
 * Builds fully populated StationEntity objects with fixed values, one static factory per station
 * scenario. Every call creates a new object graph, including its own lists, arrays, planning and
 * charge report, so a caller can change one result without affecting any other. The scenarios
 * share most of their values. They differ in device address, display names, station state, charge
 * status and error fields, and in whether DeviceId or HardwareId is filled in. Nothing is cached
 * and no state is shared between calls, so the factories can be called in any order and as often
 * as needed.
 */
using System;
using System.Collections.Generic;

using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Domain.Enums;

namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors.MockedData
{
    /// <summary>
    /// The values common to all five scenarios are written out again in each method rather than
    /// shared. A change meant for every mock has to be repeated in each factory.
    /// </summary>
    public static class BorneOn
    {
        /// <summary>
        /// Active scenario: EtatBorne is Actif, ChargeStatus is BrancheEnAttente_StartStop and
        /// ErrorCodification is ProblemeVerrouillage. It is the only factory that sets HardwareId.
        /// It sets no DeviceId, so that property keeps the StationEntity default.
        /// </summary>
        public static StationEntity ModeOn() {
            // CourantCharge offers 10, 13, 14 and 19, and CourantAssigne is left unset, so it
            // keeps its default. The planning has Intensite 10, one of the listed currents. Its
            // start days are Monday, Wednesday and Friday and its end days are Tuesday, Thursday
            // and Saturday, so each end day follows a start day. The end hour 5 is below the start
            // hour 20. The last-charge report gives 3 h 42 min and 52.37 under HC and 1 h 27 min
            // and 16.42 under HP, which add up to 5 h 09 min and 68.79.
            return new StationEntity
            {
                DeviceName = "[Mock] On",
                ScanningName = "[Mock] On",
                DeviceAddress = "D4CA6EB11628".HexStringToByteArray(),
                HardwareId = "D4CA6EB11620".HexStringToByteArray(),
                NumeroSerie = 6,
                ReferenceBorne = ReferenceBorne.P37_31_poste,
                NumeroTracabilite = new NumeroTracabilite { FirstNumber = 17, SecondNumber = 53 },
                VersionLogicielle = new BorneFirmwareVersion { MajorVersion = 1, MinorVersion = 0, BuildVersion = 8 },
                VersionMaterielle = new BorneHardwareVersion { BuildVersion = 1, MajorVersion = 1, MinorVersion = 0 },
                PresenceKitCom = true,
                CourantCharge = new List<byte> { 10, 13, 14, 19 },
                AutomationCapacity = AutomationModeCapacities.HP_HC,
                AssociationCode = "12346",
                ChargeStatus = ChargeStatus.BrancheEnAttente_StartStop,
                ErrorCodification = ErreurCodification.ProblemeVerrouillage,
                EtatBorne = EtatBorne.Actif,
                ModeCharge = ModeCharge.Auto_HP_HC,
                ReseauWifi = "hello",
                ClefWifi = "world",
                Planning = new BornePlanning
                {
                    FullCharge = false,
                    JoursDebut = new[] { JoursSemaine.Lundi, JoursSemaine.Mercredi, JoursSemaine.Vendredi },
                    HeureDebut = 20,
                    QuartHeureDebut = 3,
                    JoursFin = new[] { JoursSemaine.Mardi, JoursSemaine.Jeudi, JoursSemaine.Samedi },
                    HeureFin = 5,
                    QuartHeureFin = 2,
                    Intensite = 10,
                },
                RapportDerniereCharge = new RapportCharge
                {
                    HC_NombreHeure = 3,
                    HC_NombreMinutes = 42,
                    HC_Consommation = 52.37,
                    HP_NombreHeure = 1,
                    HP_NombreMinutes = 27,
                    HP_Consommation = 16.42,
                }
            };
        }
        /// <summary>
        /// Same values as ModeOn except for the two names and the device address. It sets neither
        /// HardwareId nor DeviceId, so both keep their defaults.
        /// </summary>
        public static StationEntity ModeOnWithoutPrg()
        {
            // The address string ends in 29 where ModeOn's ends in 28, so these two otherwise
            // matching mocks carry different addresses. The planning and the last-charge report
            // are the same as ModeOn's.
            return new StationEntity
            {
                DeviceName = "[Mock] On without programme",
                ScanningName = "[Mock] On without programme",
                DeviceAddress = "D4CA6EB11629".HexStringToByteArray(),
                NumeroSerie = 6,
                ReferenceBorne = ReferenceBorne.P37_31_poste,
                NumeroTracabilite = new NumeroTracabilite { FirstNumber = 17, SecondNumber = 53 },
                VersionLogicielle = new BorneFirmwareVersion { MajorVersion = 1, MinorVersion = 0, BuildVersion = 8 },
                VersionMaterielle = new BorneHardwareVersion { BuildVersion = 1, MajorVersion = 1, MinorVersion = 0 },
                PresenceKitCom = true,
                CourantCharge = new List<byte> { 10, 13, 14, 19 },
                AutomationCapacity = AutomationModeCapacities.HP_HC,
                AssociationCode = "12346",
                ChargeStatus = ChargeStatus.BrancheEnAttente_StartStop,
                ErrorCodification = ErreurCodification.ProblemeVerrouillage,
                EtatBorne = EtatBorne.Actif,
                ModeCharge = ModeCharge.Auto_HP_HC,
                ReseauWifi = "hello",
                ClefWifi = "world",
                Planning = new BornePlanning
                {
                    FullCharge = false,
                    JoursDebut = new[] { JoursSemaine.Lundi, JoursSemaine.Mercredi, JoursSemaine.Vendredi },
                    HeureDebut = 20,
                    QuartHeureDebut = 3,
                    JoursFin = new[] { JoursSemaine.Mardi, JoursSemaine.Jeudi, JoursSemaine.Samedi },
                    HeureFin = 5,
                    QuartHeureFin = 2,
                    Intensite = 10,
                },
                RapportDerniereCharge = new RapportCharge
                {
                    HC_NombreHeure = 3,
                    HC_NombreMinutes = 42,
                    HC_Consommation = 52.37,
                    HP_NombreHeure = 1,
                    HP_NombreMinutes = 27,
                    HP_Consommation = 16.42,
                }
            };
        }
        /// <summary>
        /// Inactive scenario: charge status, error, currents, planning and report match ModeOn, but
        /// EtatBorne is Inactif.
        /// </summary>
        public static StationEntity ModeOff()
        {
            // DeviceId comes from Guid.NewGuid, so each call gives a new identifier. Two ModeOff
            // results therefore differ in DeviceId while sharing the address ending in 37.
            // HardwareId is not set.
            return new StationEntity
            {
                DeviceId = Guid.NewGuid().ToString(),
                DeviceName = "[Mock] Off",
                ScanningName = "[Mock] Off",
                DeviceAddress = "D4CA6EB11637".HexStringToByteArray(),
                NumeroSerie = 6,
                ReferenceBorne = ReferenceBorne.P37_31_poste,
                NumeroTracabilite = new NumeroTracabilite { FirstNumber = 17, SecondNumber = 53 },
                VersionLogicielle = new BorneFirmwareVersion { MajorVersion = 1, MinorVersion = 0, BuildVersion = 8 },
                VersionMaterielle = new BorneHardwareVersion { BuildVersion = 1, MajorVersion = 1, MinorVersion = 0 },
                PresenceKitCom = true,
                CourantCharge = new List<byte> { 10, 13, 14, 19 },
                AutomationCapacity = AutomationModeCapacities.HP_HC,
                AssociationCode = "12346",
                ChargeStatus = ChargeStatus.BrancheEnAttente_StartStop,
                ErrorCodification = ErreurCodification.ProblemeVerrouillage,
                EtatBorne = EtatBorne.Inactif,
                ModeCharge = ModeCharge.Auto_HP_HC,
                ReseauWifi = "hello",
                ClefWifi = "world",
                Planning = new BornePlanning
                {
                    FullCharge = false,
                    JoursDebut = new[] { JoursSemaine.Lundi, JoursSemaine.Mercredi, JoursSemaine.Vendredi },
                    HeureDebut = 20,
                    QuartHeureDebut = 3,
                    JoursFin = new[] { JoursSemaine.Mardi, JoursSemaine.Jeudi, JoursSemaine.Samedi },
                    HeureFin = 5,
                    QuartHeureFin = 2,
                    Intensite = 10,
                },
                RapportDerniereCharge = new RapportCharge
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
        /// Firmware update scenario: the only factory with ErrorCodification NoError and
        /// ChargeStatus BrancheEnAttente_Externe. It is also the only one with its own current
        /// table and a full-charge planning.
        /// </summary>
        public static StationEntity FirmwareUpdate()
        {
            // CourantCharge holds 8, 16, 20 and 32. CourantAssigne is 16, which is one of those
            // values, and the planning Intensite of 8 is also in the list. FullCharge is true, and
            // the end time is hour 0, quarter 0, where the other scenarios use 5 and 2. The start
            // days, start time and last-charge report are the same as in the other factories.
            // DeviceId is again a new Guid on every call.
            return new StationEntity
            {
                DeviceId = Guid.NewGuid().ToString(),
                DeviceName = "[Mock] Firmware Update",
                ScanningName = "[MOCK] Firmware Update",
                DeviceAddress = "D4CA6EB11647".HexStringToByteArray(),
                NumeroSerie = 6,
                ReferenceBorne = ReferenceBorne.P37_31_poste,
                NumeroTracabilite = new NumeroTracabilite { FirstNumber = 17, SecondNumber = 53 },
                VersionLogicielle = new BorneFirmwareVersion { MajorVersion = 1, MinorVersion = 0, BuildVersion = 8 },
                VersionMaterielle = new BorneHardwareVersion { BuildVersion = 1, MajorVersion = 1, MinorVersion = 0 },
                PresenceKitCom = true,
                CourantCharge = new List<byte> { 8, 16, 20, 32 },
                CourantAssigne = 16,
                AutomationCapacity = AutomationModeCapacities.HP_HC,
                AssociationCode = "12346",
                ChargeStatus = ChargeStatus.BrancheEnAttente_Externe,
                ErrorCodification = ErreurCodification.NoError,
                EtatBorne = EtatBorne.Actif,
                ModeCharge = ModeCharge.Auto_HP_HC,
                ReseauWifi = "hello",
                ClefWifi = "world",
                Planning = new BornePlanning
                {
                    FullCharge = true,
                    JoursDebut = new[] { JoursSemaine.Lundi, JoursSemaine.Mercredi, JoursSemaine.Vendredi },
                    HeureDebut = 20,
                    QuartHeureDebut = 3,
                    JoursFin = new[] { JoursSemaine.Mardi, JoursSemaine.Jeudi, JoursSemaine.Samedi },
                    HeureFin = 0,
                    QuartHeureFin = 0,
                    Intensite = 8,
                },
                RapportDerniereCharge = new RapportCharge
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
        /// Direct charge scenario: like ModeOn, but ChargeStatus is EnCharge and LancerCharge is
        /// true. It is the only factory that sets LancerCharge, so the others leave it at the
        /// StationEntity default.
        /// </summary>
        public static StationEntity DirectCharge()
        {
            // Gets a new DeviceId on each call and the address ending in 57. Currents, planning,
            // error code and report match ModeOn, so a comparison between the two sees differences
            // only in charge status, the LancerCharge flag, the names, the address and the
            // identifier fields.
            return new StationEntity
            {
                DeviceId = Guid.NewGuid().ToString(),
                DeviceName = "[Mock] Direct Charge",
                ScanningName = "[Mock] Direct Charge",
                DeviceAddress = "D4CA6EB11657".HexStringToByteArray(),
                NumeroSerie = 6,
                ReferenceBorne = ReferenceBorne.P37_31_poste,
                NumeroTracabilite = new NumeroTracabilite { FirstNumber = 17, SecondNumber = 53 },
                VersionLogicielle = new BorneFirmwareVersion { MajorVersion = 1, MinorVersion = 0, BuildVersion = 8 },
                VersionMaterielle = new BorneHardwareVersion { BuildVersion = 1, MajorVersion = 1, MinorVersion = 0 },
                PresenceKitCom = true,
                CourantCharge = new List<byte> { 10, 13, 14, 19 },
                AutomationCapacity = AutomationModeCapacities.HP_HC,
                AssociationCode = "12346",
                ChargeStatus = ChargeStatus.EnCharge,
                ErrorCodification = ErreurCodification.ProblemeVerrouillage,
                LancerCharge = true,
                EtatBorne = EtatBorne.Actif,
                ModeCharge = ModeCharge.Auto_HP_HC,
                ReseauWifi = "hello",
                ClefWifi = "world",
                Planning = new BornePlanning
                {
                    FullCharge = false,
                    JoursDebut = new[] { JoursSemaine.Lundi, JoursSemaine.Mercredi, JoursSemaine.Vendredi },
                    HeureDebut = 20,
                    QuartHeureDebut = 3,
                    JoursFin = new[] { JoursSemaine.Mardi, JoursSemaine.Jeudi, JoursSemaine.Samedi },
                    HeureFin = 5,
                    QuartHeureFin = 2,
                    Intensite = 10,
                },
                RapportDerniereCharge = new RapportCharge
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
