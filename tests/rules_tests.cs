/*
 * Checks the rules that need no device or window: the CRC of the known check string, how
 * hex_string and firmware_file read Intel HEX records, and how config_manager loads and saves
 * config.xml. The assembly attribute turns off parallel runs for every test class, since each one
 * changes the process's current directory and config_manager.Instance() is shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace brivalio.Tests
{
    public class rules_tests : work_folder
    {
        private static readonly byte[] Digits = Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public void Crc16OfTheKnownVector()
        {
            Assert.Equal(0xFEE8, crc.CRC16_8005(new List<byte>(Digits)));
        }

        [Fact]
        public void HexFileKeepsEveryRecordAndOnlyDataPayloadsInRawData()
        {
            // Record types 4, 0 and 1 are, in Intel HEX, an extended linear address, data and end
            // of file; the data sits at 0x0100.
            File.WriteAllLines("fw.hex", new[] {
                work_folder.HexLine(4, 0, 0x00, 0x08),
                work_folder.HexLine(0, 0x0100, Digits),
                work_folder.HexLine(1, 0) });

            firmware_file fw = new firmware_file("fw.hex");

            Assert.Equal(new byte[] { 4, 0, 1 }, fw.HexFile.HexStringData.ConvertAll(h => h.Type).ToArray());
            Assert.Equal(0x0100, fw.HexFile.HexStringData[1].Address);
            Assert.Equal(Digits, fw.HexFile.HexStringData[1].Data.ToArray());
            // RawData holds only the type 0 payload, so the type 4 bytes 00 08 are left out and
            // the CRC is the one for the nine digits.
            Assert.Equal(Digits, fw.HexFile.RawData.ToArray());
            Assert.Equal(0xFEE8, fw.CRC16_8005);
        }

        [Theory]
        [InlineData(":0300000001020304")] // wrong checksum
        [InlineData(":03000000010203")] // cut short
        public void BadHexLineThrowsAndFailsTheFirmwareFile(string line)
        {
            // In the first line, 03+01+02+03 = 09 and the checksum 04 brings the sum to 0D, not 0;
            // the second line ends before its checksum byte.
            Assert.ThrowsAny<Exception>(() => new hex_string(line));
            File.WriteAllLines("fw.hex", new[] { work_folder.HexLine(0, 0, Digits), line, work_folder.HexLine(1, 0) });
            Assert.ThrowsAny<Exception>(() => new firmware_file("fw.hex"));
        }

        [Fact]
        public void GetConfigGivesDefaultsWhenTheFileIsMissingOrFailsCheck()
        {
            // A fresh working folder has no config.xml, so defaults come back.
            Assert.Equal(9002, config_manager.Instance().GetConfig().TCPPort);

            // 70000 exceeds the largest TCP port, 65535; the file is written with XmlSerializer
            // directly, so it holds a value that SetConfig would not save.
            config bad = new config { TCPPort = 70000 };
            using (StreamWriter sw = new StreamWriter("config.xml"))
            {
                new XmlSerializer(typeof(config)).Serialize(sw, bad);
            }
            config cfg = config_manager.Instance().GetConfig();
            Assert.Equal(9002, cfg.TCPPort);
            Assert.Equal("", cfg.SerialPortName);
        }

        [Fact]
        public void SetConfigSavesAValidConfigAndDropsAnInvalidOne()
        {
            config_manager.Instance().SetConfig(new config { SerialPortName = "/dev/ttyUSB3", TCPPort = 9100, BytesPerPacket = 64, SerialPortSpeed = 9600 });
            // BytesPerPacket 0 makes this second config invalid; the checks below show the first
            // one is kept whole.
            config_manager.Instance().SetConfig(new config { TCPPort = 9200, BytesPerPacket = 0 });

            config cfg = config_manager.Instance().GetConfig();
            Assert.Equal("/dev/ttyUSB3", cfg.SerialPortName);
            Assert.Equal(9100, cfg.TCPPort);
            Assert.Equal(64, cfg.BytesPerPacket);
            Assert.Equal(9600, cfg.SerialPortSpeed);
        }
    }
}
