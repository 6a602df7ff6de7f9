using System;
using System.Collections.Generic;
namespace brivalio
{
    /// <summary>
    /// Checksums of the firmware data.
    /// </summary>
    class crc
    {
        private const UInt16 Polynomial8005 = 0x8005;

        /// <summary>
        /// CRC-16 with polynomial 0x8005, most significant bit first, initial value 0 and no final
        /// XOR; "123456789" gives 0xFEE8.
        /// </summary>
        public static UInt16 CRC16_8005(List<byte> data)
        {
            UInt16 result = 0;
            for (int i = 0; i < data.Count; i++)
            {
                result ^= (UInt16)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((result & 0x8000) != 0)
                    {
                        result = (UInt16)((result << 1) ^ Polynomial8005);
                    }
                    else
                    {
                        result = (UInt16)(result << 1);
                    }
                }
            }
            return result;
        }
    }
}
