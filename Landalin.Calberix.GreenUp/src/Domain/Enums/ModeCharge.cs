/*
 * Charging modes read and set through IBluetoothProvider. The values are not contiguous (0, 2, 16,
 * 17), and both Auto modes share the Home_EcoTariff label, so they display the same.
 */
using Landalin.Calberix.GreenUp.Core.Attributes;

namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    public enum ModeCharge
    {
        [EnumTranslation("Home_DirectCharge")]
        Permanent = 0,

        [EnumTranslation("Home_Programmed")]
        Planned = 2,

        [EnumTranslation("Home_EcoTariff")]
        Auto_HP_HC = 16,

        [EnumTranslation("Home_EcoTariff")]
        Auto_Linky = 17
    }
}
