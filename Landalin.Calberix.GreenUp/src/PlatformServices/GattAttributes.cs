/*
 * Holds GATT service, characteristic and descriptor UUIDs as strings. Most are made by inserting a
 * 16-bit code into the Bluetooth base UUID in UUID_MASK; the serial port entries are full 128-bit
 * literals. All are static fields set by the type's static initialiser, in the order written, when
 * the class is first used.
 */
using System;

namespace Landalin.Calberix.GreenUp.PlatformServices
{
    public class GattAttributes
    {
        #region Bluetooth SIG assigned UUIDs

        /**
         * UUID assigned by the Bluetooth SIG for the different services and
         * characteristics
         */

        private static string UUID_MASK = "0000{0}-0000-1000-8000-00805f9b34fb";

        #region Generic Acess

        /// <summary>
        /// string.Format fills the {0} slot: "1800" gives "00001800-0000-1000-8000-00805f9b34fb".
        /// UUID_MASK must stay above every field that uses it, since static initialisers run in
        /// textual order; placed below, it would still be null here and string.Format would throw,
        /// failing the type with TypeInitializationException.
        /// </summary>
        public static string UUID_SERVICE_GENERIC_ACCESS = string.Format(UUID_MASK, "1800");

        /// <summary>
        /// Results are lowercase, as the mask and codes are; an uppercase UUID string would not
        /// equal them under ordinal comparison.
        /// </summary>
        public static string UUID_CHARACTERISTIC_DEVICE_NAME = string.Format(UUID_MASK, "2a00");

        public static string UUID_CHARACTERISTIC_APPEARANCE = string.Format(UUID_MASK, "2a01");

        public static string UUID_CHARACTERISTIC_PERIPHERAL_PRIVACY_FLAG = string.Format(UUID_MASK, "2a02");

        public static string UUID_CHARACTERISTIC_RECONNECTION_ADDRESS = string.Format(UUID_MASK, "2a03");

        public static string UUID_CHARACTERISTIC_PERIPHERAL_PREFERRED_CONNECTION_PARAMETERS = string.Format(UUID_MASK, "2a04");

        #endregion

        #region Generic Attribute

        /// <summary>
        /// Service 1801 with its characteristic code 2a05.
        /// </summary>
        public static string UUID_SERVICE_GENERIC_ATTRIBUTE = string.Format(UUID_MASK, "1801");

        public static string UUID_CHARACTERISTIC_SERVICE_CHANGED = string.Format(UUID_MASK, "2a05");

        #endregion

        #region Serial Port [RM02]

        /// <summary>
        /// The three serial port values share one 128-bit prefix and differ only at the end: d701,
        /// d703, d704.
        /// </summary>
        public static string UUID_SERVICE_SERIAL_PORT = "2456e1b9-26e2-8f83-e744-f34f01e9d701";

        public static string UUID_CHARACTERISTIC_FIFO = "2456e1b9-26e2-8f83-e744-f34f01e9d703";

        public static string UUID_CHARACTERISTIC_CREDITS = "2456e1b9-26e2-8f83-e744-f34f01e9d704";

        #endregion

        #region Immediate Alert

        /// <summary>
        /// Service codes from 1802 to 1814 follow in order, with 180c absent.
        /// </summary>
        public static string UUID_SERVICE_IMMEDIATE_ALERT = string.Format(UUID_MASK, "1802");

        #endregion

        #region Link Loss

        public static string UUID_SERVICE_LINK_LOSS = string.Format(UUID_MASK, "1803");

        #endregion

        #region Tx Power

        public static string UUID_SERVICE_TX_POWER = string.Format(UUID_MASK, "1804");

        #endregion

        #region Current Time Service

        public static string UUID_SERVICE_CURRENT_TIME = string.Format(UUID_MASK, "1805");

        #endregion

        /// <summary>
        /// These service codes have no region of their own but use the same mask.
        /// </summary>
        public static string UUID_SERVICE_REF_TIME_UPDATE = string.Format(UUID_MASK, "1806");  

        public static string UUID_SERVICE_NEXT_DST_CHANGE = string.Format(UUID_MASK, "1807");  

        public static string UUID_SERVICE_GLUCOSE = string.Format(UUID_MASK, "1808"); 

        public static string UUID_SERVICE_HEALTH_THERM = string.Format(UUID_MASK, "1809"); 

        #region Device Information Service

        /// <summary>
        /// The characteristics 2a23 to 2a2a in the later block use the same base.
        /// </summary>
        public static string UUID_SERVICE_DEVICE_ID = string.Format(UUID_MASK, "180a");

        #endregion

        public static string UUID_SERVICE_NETWORK_AVAIL = string.Format(UUID_MASK, "180b");  

        public static string UUID_SERVICE_HEART_RATE = string.Format(UUID_MASK, "180d");

        public static string UUID_SERVICE_PHONE_ALERT_STATUS = string.Format(UUID_MASK, "180e"); 

        public static string UUID_SERVICE_BATTERY = string.Format(UUID_MASK, "180f");

        public static string UUID_SERVICE_BLOOD_PRESSURE = string.Format(UUID_MASK, "1810");  

        public static string UUID_SERVICE_ALERT_NOTIFICATION = string.Format(UUID_MASK, "1811"); 

        public static string UUID_SERVICE_HUMAN_INT_DEVICE = string.Format(UUID_MASK, "1812");

        public static string UUID_SERVICE_SCAN_PARAMETERS = string.Format(UUID_MASK, "1813"); 

        public static string UUID_SERVICE_RUN_SPEED_CADENCE = string.Format(UUID_MASK, "1814"); 

        #region Custom UUID

        /// <summary>
        /// Custom codes reuse the SIG base; each service code ends in 0.
        /// </summary>
        public static string UUID_SERVICE_ACC = string.Format(UUID_MASK, "ffa0");

        public static string UUID_SERVICE_TEMP = string.Format(UUID_MASK, "ffe0");

        public static string UUID_SERVICE_LED = string.Format(UUID_MASK, "ffd0");

        #endregion

        #region Device Information Service

        /// <summary>
        /// Battery level 2a19 is grouped here with the device information characteristics.
        /// </summary>
        public static string UUID_CHARACTERISTIC_BATTERY_LEVEL = string.Format(UUID_MASK, "2a19");

        public static string UUID_CHARACTERISTIC_SYSTEM_ID = string.Format(UUID_MASK, "2a23");

        public static string UUID_CHARACTERISTIC_MODEL_NUMBER = string.Format(UUID_MASK, "2a24");

        public static string UUID_CHARACTERISTIC_SERIAL_NUMBER = string.Format(UUID_MASK, "2a25");

        public static string UUID_CHARACTERISTIC_FIRMWARE_REVISION = string.Format(UUID_MASK, "2a26");

        public static string UUID_CHARACTERISTIC_HARDWARE_REVISION = string.Format(UUID_MASK, "2a27");

        public static string UUID_CHARACTERISTIC_SW_REVISION = string.Format(UUID_MASK, "2a28");

        public static string UUID_CHARACTERISTIC_MANUFACTURE_NAME = string.Format(UUID_MASK, "2a29");

        public static string UUID_CHARACTERISTIC_REG_CERT = string.Format(UUID_MASK, "2a2a");

        #endregion

        #region Custom UUID

        /// <summary>
        /// These share leading digits with the custom services: ffa1 to ffa5 with ffa0, ffe1 with
        /// ffe0, ffd1 and ffd2 with ffd0.
        /// </summary>
        public static string UUID_CHARACTERISTIC_ACC_ENABLED = string.Format(UUID_MASK, "ffa1");

        public static string UUID_CHARACTERISTIC_ACC_RANGE = string.Format(UUID_MASK, "ffa2");

        public static string UUID_CHARACTERISTIC_ACC_X = string.Format(UUID_MASK, "ffa3");

        public static string UUID_CHARACTERISTIC_ACC_Y = string.Format(UUID_MASK, "ffa4");

        public static string UUID_CHARACTERISTIC_ACC_Z = string.Format(UUID_MASK, "ffa5");

        public static string UUID_CHARACTERISTIC_TEMP_VALUE = string.Format(UUID_MASK, "ffe1");

        public static string UUID_CHARACTERISTIC_RED_LED = string.Format(UUID_MASK, "ffd1");

        public static string UUID_CHARACTERISTIC_GREEN_LED = string.Format(UUID_MASK, "ffd2");

        /// <summary>
        /// Unlike its neighbours, 2902 is a descriptor in the GATT standard, the Client
        /// Characteristic Configuration, which a client writes to turn notifications or indications
        /// on for a characteristic.
        /// </summary>
        public static string CLIENT_CHARACTERISTIC_CONFIG = string.Format(UUID_MASK, "2902");

        #endregion

        #endregion
    }
}
