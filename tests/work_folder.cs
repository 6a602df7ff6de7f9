using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace brivalio.Tests
{
    /// <summary>
    /// Each test runs in a fresh working folder, as the program does (config.xml, *.hex and log/
    /// are relative to it).
    /// </summary>
    public class work_folder : IDisposable
    {
        private readonly string previous = Environment.CurrentDirectory;

        public work_folder()
        {
            string path = Path.Combine(Path.GetTempPath(), "brivalio_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            Environment.CurrentDirectory = path;
        }

        public virtual void Dispose()
        {
            string path = Environment.CurrentDirectory;
            Environment.CurrentDirectory = previous;
            try { Directory.Delete(path, true); } catch { }
        }

        // Polls until done() holds; false after 30 s.
        public static bool WaitFor(Func<bool> done)
        {
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                if (DateTime.Now > deadline)
                {
                    return false;
                }
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        // One Intel HEX record: ':' LL AAAA TT data CC, CC making the byte sum 0.
        public static string HexLine(byte type, int address, params byte[] data)
        {
            List<byte> bytes = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, type };
            bytes.AddRange(data);
            bytes.Add((byte)-hex_string.Checksum(bytes));
            StringBuilder sb = new StringBuilder(":");
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
