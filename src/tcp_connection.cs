/*
 * TCP implementation of general_connection around an already connected TcpClient, logging traffic
 * to a file named after the remote IP and port. Unlike the serial version, it swallows read and
 * write errors without a log entry and writes no closing line on Dispose.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
namespace brivalio
{
    class tcp_connection : general_connection
    {
        private TcpClient client;
        private NetworkStream stream;
        private log_file logFile;

        public tcp_connection(TcpClient _client)
            : base()
        {
            client = _client;
            stream = client.GetStream();
            logFile = new log_file(((System.Net.IPEndPoint)client.Client.RemoteEndPoint).Address.ToString() + "_" + ((System.Net.IPEndPoint)client.Client.RemoteEndPoint).Port + ".log");
            WriteLog("starting...");
        }
        public override void Dispose()
        {
            // The socket and the log are released in separate try blocks, so a failure closing the
            // socket still lets the log be disposed.
            try
            {
                stream.Dispose();
                client.Close();
            }
            catch
            {
            }
            try
            {
                logFile.Dispose();
            }
            catch
            {
            }
            System.GC.SuppressFinalize(this);
        }

        public override List<byte> Read()
        {
            List<byte> data = null;
            try
            {
                // Available counts bytes already received, so Read never blocks, and it returns
                // null when none are waiting, including after the peer has closed.
                int avail = client.Available;
                if (avail > 0)
                {
                    byte[] tmp_data = new byte[avail];
                    int len = stream.Read(tmp_data, 0, avail);

                    // A short read keeps only the bytes actually received; for example, avail 8
                    // and len 5 return 5 bytes.
                    if (len == avail)
                    {
                        data = new List<byte>(tmp_data);
                    }
                    else
                    {
                        data = new List<byte>();
                        for (int i = 0; (i < len) && (i < tmp_data.Length); i++)
                        {
                            data.Add(tmp_data[i]);
                        }
                    }
                    WriteLog("read: " + System.Text.Encoding.UTF8.GetString(data.ToArray()) + "(" + log_file.GetHexString(data) + ")");
                }
            }
            catch
            {
            }
            return data;
        }

        public override void Write(List<byte> data)
        {
            try
            {
                stream.Write(data.ToArray(), 0, data.Count);
                WriteLog("write: " + System.Text.Encoding.UTF8.GetString(data.ToArray()) + "(" + log_file.GetHexString(data) + ")");
            }
            catch
            {
            }
        }

        public override bool IsConnected()
        {
            bool b = false;
            try
            {
                // Connected reflects the state at the last socket operation rather than a live
                // check, so a vanished peer can still read as connected until an I/O call fails.
                b = client.Connected;
            }
            catch
            {
            }

            return b;
        }

        private void WriteLog(string str)
        {
            try
            {
                logFile.Write(str, true);
            }
            catch
            {
            }
        }

    }
}
