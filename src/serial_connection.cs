/*
 * Serial-port implementation of general_connection: opens the named port at 8 data bits, no parity
 * and one stop bit (115200 baud by default), raises DTR and RTS, and logs each transfer to
 * serial_<port>.log. Read and Write catch port errors and log them, so the caller sees only a null
 * read or a write that had no effect.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
namespace brivalio
{
    class serial_connection : general_connection
    {
        private const int DefaultSerialPortSpeed = 115200;
        private SerialPort port;
        private log_file logFile;

        public serial_connection(string port_name) : this(port_name, DefaultSerialPortSpeed)
        {
        }

        public serial_connection(string port_name, int speed) : base()
        {
            port = new SerialPort(port_name, speed, Parity.None, 8, StopBits.One);
            // Open throws if the port is busy or does not exist, so construction fails before any
            // log file is created.
            port.Open();
            port.DtrEnable = true;
            port.RtsEnable = true;
            logFile = new log_file("serial_" + port_name + ".log");
            WriteLog("starting...");
        }

        public override void Dispose()
        {
            // The port and the log are released in separate try blocks, so a failure on one still
            // lets the other run; DTR and RTS are lowered before the port is closed.
            try
            {
                port.DtrEnable = false;
                port.RtsEnable = false;
                port.Dispose();
            }
            catch
            {
            }
            try
            {
                WriteLog("closing...");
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
                // Only bytes already buffered are read, so the call returns null at once instead
                // of blocking when nothing has arrived.
                int avail = port.BytesToRead;
                if (avail > 0)
                {
                    byte[] tmp_data = new byte[avail];
                    int len = port.Read(tmp_data, 0, avail);

                    // If Read returns fewer bytes than were reported, only the first len are
                    // copied; for example, avail 10 and len 7 give a 7-byte list.
                    if (len == avail)
                    {
                        data = new List<byte>(tmp_data);
                    }
                    else
                    {
                        data = new List<byte>();
                        for (int i = 0; (i < len)&&(i < tmp_data.Length); i++)
                        {
                            data.Add(tmp_data[i]);
                        }
                    }
                    WriteLog("read: " + System.Text.Encoding.UTF8.GetString(data.ToArray()) + "(" + log_file.GetHexString(data) + ")");
                }
            }
            catch(Exception ex)
            {
                WriteLog("read error: " + ex.Message);
            }
            return data;
        }

        public override void Write(List<byte> data)
        {
            try
            {
                port.Write(data.ToArray(), 0, data.Count);
                WriteLog("write: " + System.Text.Encoding.UTF8.GetString(data.ToArray()) + "(" + log_file.GetHexString(data) + ")");
            }
            catch(Exception ex)
            {
                WriteLog("write error: " + ex.Message);
            }
        }

        public override bool IsConnected()
        {
            bool b = false;
            try
            {
                // Reports only the open flag; any exception yields false.
                b = port.IsOpen;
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
                // Logging failures are swallowed so they never interrupt a transfer.
                logFile.Write(str, true);
            }
            catch{
            }
        }

    }
}
