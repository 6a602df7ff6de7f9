// Device stand-in: plays a tracker, a device these machines lack, so that brivalio can be tried
// and tested. Written from the protocol in src/brivalio.cs; it is not the device's firmware.
//   mono device.exe <host> <port> <imei> <name>   over TCP, sending "CI" first
//   mono device.exe <serial port> <imei> <name>    on a serial port (a pty needs stubs/modem_lines.so)
// It answers "#IM;" and "#FN?;", acknowledges every packet, prints what it got and exits after
// the end-of-file packet with its CRC.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;

namespace brivalio.stubs
{
    class device
    {
        public List<byte> Data = new List<byte>(); // payload of the type 0 packets
        public List<string> Packets = new List<string>(); // "type address length" of each packet
        public int CRC = -1; // CRC of the end-of-file packet, -1 until it came

        static int Main(string[] args)
        {
            device dev = new device();
            if (args.Length == 3)
            {
                using (SerialPort port = Open(args[0]))
                {
                    dev.Run(port.BaseStream, false, args[1], args[2]);
                }
            }
            else
            {
                using (TcpClient client = new TcpClient(args[0], int.Parse(args[1])))
                {
                    dev.Run(client.GetStream(), true, args[2], args[3]);
                }
            }
            Console.WriteLine(string.Join(Environment.NewLine, dev.Packets));
            Console.WriteLine("packets: " + dev.Packets.Count + ", data bytes: " + dev.Data.Count);
            Console.WriteLine("data: " + BitConverter.ToString(dev.Data.ToArray()).Replace('-', ' '));
            Console.WriteLine(dev.CRC < 0 ? "no CRC: the connection ended first" : "CRC: " + dev.CRC.ToString("X4"));
            return dev.CRC < 0 ? 1 : 0;
        }

        // Opened as the program opens its port: 8 data bits, no parity, one stop bit, DTR and RTS
        // raised.
        public static SerialPort Open(string port_name)
        {
            SerialPort port = new SerialPort(port_name, 115200, Parity.None, 8, StopBits.One);
            port.Open();
            port.DtrEnable = true;
            port.RtsEnable = true;
            return port;
        }

        // Answers the program until the end-of-file packet or until the link closes.
        public void Run(Stream stream, bool send_ci, string imei, string name)
        {
            try
            {
                if (send_ci)
                {
                    Write(stream, Encoding.UTF8.GetBytes("CI"));
                }
                while (true)
                {
                    int b = ReadBytes(stream, 1)[0];
                    if (b == '#')
                    {
                        string request = "";
                        while ((b = ReadBytes(stream, 1)[0]) != ';')
                        {
                            request += (char)b;
                        }
                        if (request == "IM")
                        {
                            Write(stream, Encoding.UTF8.GetBytes("IMO" + imei + ";"));
                        }
                        else if (request == "FN?")
                        {
                            Write(stream, Encoding.UTF8.GetBytes("FN" + name + ";"));
                        }
                    }
                    else if (b == ':' && ReadPacket(stream))
                    {
                        return;
                    }
                }
            }
            catch (EndOfStreamException)
            {
            }
        }

        // ':' length, address, type, data (and the CRC after a type 1 record's data), byte sum.
        // Returns true for the end-of-file packet.
        private bool ReadPacket(Stream stream)
        {
            byte[] header = ReadBytes(stream, 4);
            byte type = header[3];
            byte[] data = ReadBytes(stream, header[0] + (type == 1 ? 2 : 0));
            byte checksum = ReadBytes(stream, 1)[0];
            if ((byte)(Sum(header) + Sum(data)) != checksum)
            {
                // no answer: the program sends the packet again after its timeout
                Console.WriteLine("bad checksum in packet " + (Packets.Count + 1));
                return false;
            }
            Packets.Add(type.ToString("X2") + " " + (header[1] << 8 | header[2]).ToString("X4") + " " + header[0]);
            if (type == 0)
            {
                Data.AddRange(data);
            }
            List<byte> answer = new List<byte> { (byte)':' };
            answer.AddRange(header);
            answer.Add(Sum(header));
            Write(stream, answer.ToArray());
            if (type == 1)
            {
                CRC = data[header[0]] << 8 | data[header[0] + 1];
                return true;
            }
            return false;
        }

        private static byte Sum(byte[] data)
        {
            byte sum = 0;
            foreach (byte b in data)
            {
                sum += b;
            }
            return sum;
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] data = new byte[count];
            for (int i = 0; i < count; )
            {
                int len = stream.Read(data, i, count - i);
                if (len <= 0)
                {
                    throw new EndOfStreamException();
                }
                i += len;
            }
            return data;
        }

        private static void Write(Stream stream, byte[] data)
        {
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }
    }
}
