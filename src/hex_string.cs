/*
 * Parses one Intel HEX record (colon, length, 16-bit address, type, data, checksum) and keeps its
 * payload only when all the record's bytes sum to zero modulo 256. A missing colon, a short line,
 * bad hex digits or a checksum mismatch all end in the same exception with a fixed message.
 */
using System;
using System.Collections.Generic;
namespace brivalio
{
    class hex_string
    {
        private string hexLine = "";
        private List<byte> data = new List<byte>();
        private byte type;
        private ushort address;

        public List<byte> Data { get { return data; } }
        public string HexString { get { return hexLine; } }
        public byte Type { get { return type; } }
        public ushort Address { get { return address; } }

        public hex_string(string _hex_line)
        {
            try
            {
                int i = _hex_line.IndexOf(':');
                if (i >= 0)
                {
                    byte len = Convert.ToByte(_hex_line.Substring(i + 1, 2), 16);//count bytes in data
                    address = Convert.ToUInt16(_hex_line.Substring(i + 3, 4), 16);
                    type = Convert.ToByte(_hex_line.Substring(i + 7, 2), 16);//data type
                    string dat = _hex_line.Substring(i + 9, len * 2);
                    // Example: ':0300300002337A1E' has len 3, so the data spans six hex digits
                    // starting at offset 9, and the checksum is read at offset 9+6=15.
                    byte checksum = Convert.ToByte(_hex_line.Substring(i + 9 + len * 2, 2), 16);

                    List<byte> tmp_list = new List<byte>();
                    tmp_list.Add(len);
                    tmp_list.Add((byte)(this.address >> 8));
                    tmp_list.Add((byte)(this.address));
                    tmp_list.Add(type);
                    for (int j = 0; j < len; j++)
                    {
                        tmp_list.Add(Convert.ToByte(dat.Substring(j * 2, 2), 16));
                    }
                    tmp_list.Add(checksum);
                    // The byte sum wraps modulo 256, and a valid record including its checksum
                    // sums to 0: 03+00+30+00+02+33+7A+1E = 0x100.
                    if (Checksum(tmp_list) == 0)
                    {
                        hexLine = _hex_line.Substring(i, 11 + len * 2);
                        this.data = tmp_list.GetRange(4, len);
                    }
                }
                // Also reached when there is no colon or the checksum fails, because hexLine is
                // still empty in both cases.
                if (hexLine == null || hexLine == "")
                    throw new Exception();
            }
            catch
            {
                throw new Exception("Неверный формат строки HEX-файла!");
            }
        }

        public static byte Checksum(List<byte> data)
        {
            byte sum = 0;
            for (int i = 0; i < data.Count; i++)
            {
                sum += data[i];
            }
            return sum;
        }

    }
}
