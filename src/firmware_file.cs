/*
 * Holds a firmware image loaded from an Intel HEX file: its path, the parsed records, and a CRC
 * that crc.CRC16_8005 computes over the data bytes of the type-0 records. Any parse error from
 * hex_file propagates out of the constructor.
 */
using System;
namespace brivalio
{
    class firmware_file
    {
        private string fileName;
        private hex_file hexFile;
        private ushort crc16_8005;

        public string FileName { get { return fileName; } }
        public UInt16 CRC16_8005 { get { return crc16_8005; } }
        public hex_file HexFile { get { return hexFile; } }

        public firmware_file(string _file)
        {
            fileName = _file;
            hexFile = new hex_file(_file);
            crc16_8005 = crc.CRC16_8005(hexFile.RawData);
        }
    }
}
