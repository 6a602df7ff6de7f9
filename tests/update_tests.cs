/*
 * Runs the worker against the device class from brivalio.stubs, over TCP or over a pair of linked
 * ptys, and against hand-played byte exchanges, checking the packets, payload and CRC the device
 * receives, the logs and the online lines. No window is involved: RunUntil calls worker.Process in
 * a polling loop and copies each OnlineInfo line into seen. The Update overloads start the device
 * on its own thread and finish once that thread has ended and the worker lists no device. The
 * firmware is a fw.hex file written into the test's working folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using brivalio.stubs;
using Xunit;

namespace brivalio.Tests
{
    public class update_tests : work_folder
    {
        private const string IMEI = "356938035643809";
        private static readonly byte[] Digits = Encoding.ASCII.GetBytes("123456789");
        private readonly List<string> seen = new List<string>(); // every OnlineInfo line shown

        public static int FreePort()
        {
            // Port 0 makes the system pick an unused port, and the listener is stopped so the
            // worker can bind it.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // Calls Process as the main window's loop does until done() holds; false after 30 s.
        private bool RunUntil(worker w, Func<bool> done)
        {
            return WaitFor(() =>
            {
                // Process runs only while done fails, and each call's OnlineInfo goes into seen,
                // so seen keeps lines shown for a device that has since gone.
                if (done())
                {
                    return true;
                }
                w.Process();
                seen.AddRange(w.OnlineInfo);
                return false;
            });
        }

        // Runs the worker while the device stand-in plays its part.
        private device Update(config cfg, Action<device> play)
        {
            device dev = new device();
            using (worker w = new worker(cfg))
            {
                // The device runs on its own thread because Run blocks on reads while this thread
                // must keep calling Process.
                Thread t = new Thread(() => play(dev));
                t.Start();
                // Done once the device thread has ended and OnlineInfo is empty; the worker is
                // disposed before dev is returned.
                Assert.True(RunUntil(w, () => !t.IsAlive && w.OnlineInfo.Count == 0));
            }
            return dev;
        }

        // The device stand-in, connected over TCP, asking for firmware name.
        private device Update(config cfg, string name)
        {
            return Update(cfg, dev =>
            {
                using (TcpClient client = new TcpClient("127.0.0.1", cfg.TCPPort))
                {
                    // send_ci is true, so the device sends CI first, as it does over TCP.
                    dev.Run(client.GetStream(), true, IMEI, name);
                }
            });
        }

        [Fact]
        public void DeviceGetsTheFirmwareAndItsCrcOverTcp()
        {
            File.WriteAllLines("fw.hex", new[] { HexLine(0, 0, Digits), HexLine(1, 0) });

            device dev = Update(new config { TCPPort = FreePort() }, "fw");

            Assert.Equal(Digits, dev.Data.ToArray());
            Assert.Equal(0xFEE8, dev.CRC);
            // seen is expected to show this IMEI with 0/2 and then 1/2 for the data packet and the
            // end-of-file packet.
            Assert.Contains(IMEI + " (0/2)", seen);
            Assert.Contains(IMEI + " (1/2)", seen);
            // Logs go under log/ in the working folder: one per IMEI plus worker.log; FEE8 is the
            // CRC of the digits.
            Assert.Contains(File.ReadAllLines(Path.Combine("log", IMEI + ".log")), l => l.EndsWith("writing checksum: FEE8"));
            Assert.Contains(File.ReadAllLines(Path.Combine("log", "worker.log")), l => l.EndsWith("starting..."));
        }

        [Fact]
        public void DeviceGetsTheFirmwareAndItsCrcOverASerialPort()
        {
            File.WriteAllLines("fw.hex", new[] { HexLine(0, 0, Digits), HexLine(1, 0) });
            string line = Path.GetFullPath("line"), device_end = Path.GetFullPath("device");
            // socat links two raw ptys without echo: the worker opens one end and the device the
            // other.
            using (Process socat = Process.Start("socat", "pty,raw,echo=0,link=" + line + " pty,raw,echo=0,link=" + device_end))
            {
                try
                {
                    // socat creates the links only after it starts, so both are awaited before the
                    // port is opened.
                    Assert.True(WaitFor(() => File.Exists(line) && File.Exists(device_end)));
                    using (SerialPort port = device.Open(device_end))
                    {
                        // The device uses the already-open port's stream and sends no CI, as on a
                        // serial line.
                        device dev = Update(new config { TCPPort = FreePort(), SerialPortName = line }, d => d.Run(port.BaseStream, false, IMEI, "fw"));
                        Assert.Equal(Digits, dev.Data.ToArray());
                        Assert.Equal(0xFEE8, dev.CRC);
                    }
                }
                finally
                {
                    // Killed in finally so the ptys go away even when an assertion fails.
                    socat.Kill();
                }
            }
        }

        [Fact]
        public void PacketsMergeContiguousRecordsOfOneTypeAndSplitWhatDoesNotFit()
        {
            byte[] sixteen = new byte[16];
            for (int i = 0; i < sixteen.Length; i++)
            {
                sixteen[i] = (byte)i;
            }
            File.WriteAllLines("fw.hex", new[] {
                HexLine(0, 0x0000, sixteen),
                HexLine(0, 0x0010, sixteen), // split: 4 bytes fill the first packet
                HexLine(0, 0x0020, 1, 2, 3, 4),
                HexLine(0, 0x0100, 5, 6, 7, 8), // gap
                HexLine(0, 0x0104, 9, 10, 11, 12),
                HexLine(5, 0x0000, 0, 0, 0x01, 0x00), // other type
                HexLine(1, 0) });

            device dev = Update(new config { TCPPort = FreePort(), BytesPerPacket = 20 }, "fw");

            // With 20 bytes per packet, 16 bytes plus 4 of the second record fill packet 0000; its
            // other 12 bytes, at 0x0014, and the 4 at 0x0020 make 16; the gap at 0x0100 starts an
            // 8-byte packet; type 5 goes alone; and the end record has length 0.
            Assert.Equal(new[] { "00 0000 20", "00 0014 16", "00 0100 8", "05 0000 4", "01 0000 0" }, dev.Packets);
            // 20 + 16 + 8 = 44 data bytes; the type 5 bytes are not kept in Data.
            Assert.Equal(44, dev.Data.Count);
            Assert.Equal(crc.CRC16_8005(dev.Data), dev.CRC);
        }

        [Theory]
        [InlineData("missing")]
        [InlineData("sub/fw")]
        public void MissingOrPathFirmwareStopsTheTracker(string name)
        {
            // The firmware exists only as sub/fw.hex, so neither name is expected to get a packet
            // or a CRC.
            Directory.CreateDirectory("sub");
            File.WriteAllLines(Path.Combine("sub", "fw.hex"), new[] { HexLine(0, 0, Digits), HexLine(1, 0) });

            device dev = Update(new config { TCPPort = FreePort() }, name);

            Assert.Empty(dev.Packets);
            Assert.Equal(-1, dev.CRC);
        }

        // A device played by hand: writes what it is given, reads what comes.
        private string Talk(NetworkStream stream, string answer, int count)
        {
            byte[] data = Encoding.ASCII.GetBytes(answer);
            stream.Write(data, 0, data.Length);
            StringBuilder sb = new StringBuilder();
            // Reads up to count bytes one at a time and stops early when the worker closes the
            // connection, so the result holds all that was sent before the close.
            for (int i = 0; i < count; i++)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    break;
                }
                sb.Append((char)b);
            }
            return sb.ToString();
        }

        [Fact]
        public void UnansweredImeiRequestIsAskedThreeTimesThenTheTrackerStops()
        {
            // A 200 ms SocketTimeout keeps the three tries short.
            config cfg = new config { TCPPort = FreePort(), SocketTimeout = 200 };
            using (worker w = new worker(cfg))
            using (TcpClient client = new TcpClient("127.0.0.1", cfg.TCPPort))
            {
                string got = "";
                // The hand-played device sends CI and never answers; 100 exceeds the 12 bytes
                // expected, so Talk returns only when the worker closes the connection.
                Thread t = new Thread(() => got = Talk(client.GetStream(), "CI", 100));
                t.Start();
                Assert.True(RunUntil(w, () => seen.Count > 0 && w.OnlineInfo.Count == 0 && !t.IsAlive));
                Assert.Equal("#IM;#IM;#IM;", got);
            }
        }

        [Fact]
        public void AnswerWithABadChecksumStopsTheTrackerAtOnce()
        {
            File.WriteAllLines("fw.hex", new[] { HexLine(0, 0, Digits), HexLine(1, 0) });
            config cfg = new config { TCPPort = FreePort() };
            using (worker w = new worker(cfg))
            using (TcpClient client = new TcpClient("127.0.0.1", cfg.TCPPort))
            {
                string rest = "";
                Thread t = new Thread(() =>
                {
                    NetworkStream stream = client.GetStream();
                    // Reads 4 bytes for #IM;, then 5 for #FN?;, then 15 for the first packet: ':',
                    // four header bytes, nine data bytes and the checksum.
                    Talk(stream, "CI", 4);
                    Talk(stream, "IMO" + IMEI + ";", 5);
                    string packet = Talk(stream, "FNfw;", 15);
                    // Echoes ':' and the header 09 00 00 00, which sum to 09, with a 00 checksum
                    // that does not match; the worker is expected to close without sending
                    // anything more.
                    rest = Talk(stream, packet.Substring(0, 5) + "\0", 100);
                });
                t.Start();
                // well within the 30 s SocketTimeout after which a missing answer is retried
                DateTime start = DateTime.Now;
                Assert.True(RunUntil(w, () => seen.Count > 0 && w.OnlineInfo.Count == 0 && !t.IsAlive));
                Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(10));
                Assert.Equal("", rest);
            }
        }
    }
}
