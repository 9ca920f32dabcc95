using System;

namespace Landalin.Calberix.GreenUp.Helpers
{
    /// <summary>
    /// Checksum helpers for byte frames. Neither method changes the input array.
    /// </summary>
    public static class CRCHelper
    {
        /// <summary>
        /// Methode de calcul de CRC ModRTU
        /// </summary>
        /// <param name="buf">tableau de byte*</param>
        /// <returns>byte de controle</returns>
        public static ushort ModRTU_CRC(byte[] buf)
        {
            UInt16 crc = 0xFFFF;

            for (int pos = 0; pos < buf.Length; pos++)
            {
                crc ^= buf[pos];

                for (int i = 8; i != 0; i--)
                {
                    if ((crc & 0x0001) != 0)
                    {
                        crc >>= 1;
                        crc ^= 0xA001;
                    }
                    else
                        crc >>= 1;
                }
            }

            return crc;
        }

        /// <summary>
        /// Méthode de calcul de checksum pour lecture STK
        /// </summary>
        /// <param name="buf">tableau de byte</param>
        /// <returns>byte de controle</returns>
        public static byte STKChecksum(byte[] buf)
        {
            byte check = 0;

            for (int i = 0; i < buf.Length -1; i++)
                check = (byte)(check ^ buf[i]);

            return check;
        }
    }
}
