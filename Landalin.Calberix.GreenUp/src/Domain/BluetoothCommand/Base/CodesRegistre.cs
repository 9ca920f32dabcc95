/*
 * Byte register codes. Each code carries the earliest firmware version (major, minor, build) that
 * supports it. The values are not contiguous, so a byte that falls in a gap maps to no named
 * member.
 */
using Landalin.Calberix.GreenUp.Core.Attributes;
namespace Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base
{
    /// <summary>
    /// Liste des codes de registres EVlink (défini au CCTP).
    /// </summary>
    public enum CodesRegistre : byte
    {
        /// <summary>
        /// Most registers date from firmware 1.0.4.
        /// </summary>
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        NumeroSerie = 0x01,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        ReferenceBorne = 0x02,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        NumeroTracabilite = 0x03,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        VersionFirmware = 0x04,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        VersionHardware = 0x05,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        PresenceKitCom = 0x06,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        AutoModePossibilite = 0x07,
        /// <summary>
        /// PrimaryKey needs 1.1.32, like IdPlant, IdDevice, SecondaryKey, IotHubUrl and HardwareId.
        /// A station on 1.0.x firmware predates all of them.
        /// </summary>
        [FirstSupportedFirmwareVersion(1, 1, 32)]
        PrimaryKey = 0x08,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        NomBorne = 0x09,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        Horloge = 0x0A,
        [FirstSupportedFirmwareVersion(1, 1, 32)]
        IdPlant = 0x0B,
        [FirstSupportedFirmwareVersion(1, 1, 32)]
        IdDevice = 0x0C,
        [FirstSupportedFirmwareVersion(1, 1, 32)]
        SecondaryKey = 0x0D,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        TypeDevice = 0x0E,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        ChargingPointSide = 0x0F,
        /// <summary>
        /// 0x10 is skipped; the next gap is at 0x13.
        /// </summary>
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        EtatCharge = 0x11,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        ErreurCodification = 0x12,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        InfoDernierCharge = 0x14,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        EtatBorne = 0x15,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        CourantCharge = 0x16,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        ModeCharge = 0x17,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        ValeurPlanning = 0x18,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        Charge = 0x19,
        /// <summary>
        /// The values jump from 0x19 to 0x20, so 0x1A through 0x1F are not defined.
        /// </summary>
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        DerogationCharge = 0x20,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        CourantSessionChargeEVPlug = 0x21,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        CourantSessionChargeDomPlug = 0x22,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        LancerMiseAJour = 0x23,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        ReseauKitComUtilise = 0x24,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        NomWifi = 0x25,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        ClefWifi = 0x26,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        CourantSessionDeCharge = 0x27,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        ListeWifi = 0x28,
        [FirstSupportedFirmwareVersion(1, 0, 4)]
        DecalageModePermanent = 0x29,
        /// <summary>
        /// MacAdresse is the only register first supported at 1.0.7. Firmware 1.0.4 through 1.0.6
        /// predates it.
        /// </summary>
        [FirstSupportedFirmwareVersion(1, 0, 7)]
        MacAdresse = 0x30,
        [FirstSupportedFirmwareVersion(1, 1, 32)]
        IotHubUrl = 0x31,
        [FirstSupportedFirmwareVersion(1, 1, 32)]
        HardwareId = 0x32
    }
}
