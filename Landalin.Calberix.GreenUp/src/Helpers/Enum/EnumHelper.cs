/*
 * Maps enum values to the resource key held in their EnumTranslationAttribute, and declares the
 * state and mode enums that carry these keys. GetTranslation finds the enum field whose name
 * matches the value and reads its attribute. If there is no attribute, it falls back to the member
 * name.
 */
namespace Landalin.Calberix.GreenUp.Helpers.Enum
{
    using System;
    using System.Reflection;
    using Core.Attributes;

    public static class EnumHelper
    {
        public static string GetTranslation(this Enum value)
        {
            // The field is found by the value's member name, so StationState.Charging reads the
            // attribute placed on the Charging field.
            EnumTranslationAttribute customAttribute = value.GetType().GetRuntimeField(value.ToString()).GetCustomAttribute(typeof(EnumTranslationAttribute)) as EnumTranslationAttribute;

            if (customAttribute != null)
            {
                return customAttribute.Translation;
            }

            // Without an attribute the member name is returned as is, which is what every
            // PowerLevel value gives.
            return value.ToString();
        }

        public enum SyncState {
            [EnumTranslation("Enum_SyncState_Completed")]
            Completed=0,
            [EnumTranslation("Enum_SyncState_Synching")]
            Synching,
            [EnumTranslation("Enum_SyncState_SyncErr")]
            SyncErr
        }

        public enum StationState {
            [EnumTranslation("Enum_StationState_ReadyToCharge")]
            ReadyToCharge=0,
            [EnumTranslation("Enum_StationState_WaitingToCharge")]
            WaitingToCharge,
            [EnumTranslation("Enum_StationState_CommunicateWithCar")]
            CommunicateWithCar,
            [EnumTranslation("Enum_StationState_Problem")]
            Problem,
            [EnumTranslation("Enum_StationState_Charging")]
            Charging,
            [EnumTranslation("Enum_StationState_ChargingCOmpleted")]
            ChargingCompleted,
            [EnumTranslation("Enum_StationState_Off")]
            Off,
        }

        /// <summary>
        /// PowerLevel starts at 1, not 0, and carries no translation attributes.
        /// </summary>
        public enum PowerLevel {
            Min=1,
            Mid,
            Max
        }

        public enum ChargeMode {
            [EnumTranslation("Home_DirectCharge")]
            DirectCharge=0,
            [EnumTranslation("Home_Programmed")]
            Programmed,
            [EnumTranslation("Home_EcoTariff")]
            EcoTariff,
        }
    }
}
