using Landalin.Calberix.GreenUp.Domain;

namespace Landalin.Calberix.GreenUp.Core.Attributes
{
    /// <summary>
    /// Renseigne la version de la première firmware supportant un champ de registre.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class FirstSupportedFirmwareVersionAttribute : System.Attribute
    {
        public BorneFirmwareVersion FirmwareVersion { get; set; }

        /// <summary>
        /// For example, (1, 1, 32) gives MajorVersion 1, MinorVersion 1 and BuildVersion 32.
        /// Firmware older than this does not support the register.
        /// </summary>
        public FirstSupportedFirmwareVersionAttribute(int major, int minor, int build)
        {
            FirmwareVersion = new BorneFirmwareVersion()
            {
                MajorVersion = major,
                MinorVersion = minor,
                BuildVersion = build
            };
        }
    }
}
