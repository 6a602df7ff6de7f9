/*
 * Serves tracker devices over TCP and, when a serial port name is configured, over that port too,
 * wrapping each connection in a rennorio_tracker. The constructor starts listening and opens the
 * serial link, and the caller then invokes Process repeatedly. Each call accepts at most one new
 * client, runs every tracker once and discards at most one tracker that has stopped working. The
 * tracker list is the shared state that OnlineInfo reads and Dispose empties.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

namespace brivalio
{
    class worker : IDisposable
    {
        private const int SerialConnectionTimeout = 3000;

        private List<rennorio_tracker> trackers = new List<rennorio_tracker>();
        private TcpListener server;
        private config cfg;
        private log_file logFile;

        // Информация о возможных подключениях
        public List<string> OnlineInfo
        {
            get
            {
                List<string> list = new List<string>();

                try
                {
                    for (int i = 0; i < trackers.Count; i++)
                    {
                        list.Add(ShowTrackerInfo(trackers[i]));
                    }
                }
                catch
                {
                }
                
                return list;
            }
        }

        // для показа информации о устройстве
        private string ShowTrackerInfo(rennorio_tracker track)
        {
            if (track == null)
            {
                return "";
            }

            // For example, IMEI 123 at index 5 of 10 gives "123 (5/10)".
            return track.IMEI + " (" + track.CurrentIndex + "/" + track.MaxIndex + ")";
        }



        // конструктор
        public worker(config _cfg)
        {
            cfg = _cfg;
            
            // запуск сервера
            server = new TcpListener(IPAddress.Any, cfg.TCPPort);
            // A bind failure here escapes the constructor. A serial port failure below is
            // logged, and the worker then runs with TCP only.
            server.Start();
            // The log is opened before the serial port so that the catch below can record a serial
            // failure.
            logFile = new log_file("worker.log");
            try
            {
                StartSerialPortListener();
            }
            catch (Exception e)
            {
                WriteLog("StartSerialPortListener() error: " + e.Message);
            }

            WriteLog("starting...");
        }

        public void Dispose()
        {
            try
            {
                server.Stop();
            }
            catch {}

            try
            {
                for (int i = 0; i < trackers.Count; i++)
                {
                    trackers[i].Dispose();
                }
                trackers.Clear();
            }
            catch {}

            try
            {
                // The closing message is written before the log is disposed, since writes after
                // that produce nothing.
                WriteLog("closing...");
                logFile.Dispose();
            }
            catch {}

            GC.SuppressFinalize(this);
        }

        private void StartSerialPortListener()
        {
            if (!string.IsNullOrEmpty(cfg.SerialPortName))
            {
                serial_connection serial = new serial_connection(cfg.SerialPortName, cfg.SerialPortSpeed);
                // The serial tracker uses cfg.SerialPortTimeout, while TCP trackers use
                // cfg.SocketTimeout.
                trackers.Add(new rennorio_tracker(serial, cfg.BytesPerPacket, cfg.SerialPortTimeout));
            }
        }

        public void Process()
        {
            // есть ли новые подключения ?
            try
            {
                // Pending does not block, so Process returns promptly when no client is waiting,
                // and AcceptTcpClient then has a client ready.
                if (server.Pending())
                {
                    // accept
                    trackers.Add(new rennorio_tracker(new tcp_connection(server.AcceptTcpClient()), cfg.BytesPerPacket, cfg.SocketTimeout));
                }
            }
            catch (Exception e)
            {
                WriteLog("Process() new connection error: " + e.Message);
            }
            
            // обработка каждого подключения
            for(int i = 0; i < trackers.Count; i++)
            {
                // An exception from one tracker is logged, and the trackers after it still run.
                try
                {
                    trackers[i].Process();
                }
                catch (Exception e)
                {
                    WriteLog("Process() error: " + e.Message);
                }
            }
            
            // окончание работы с подключением - связь "самоликвидируется" и удаляется
            try
            {
                for(int i = 0; i < trackers.Count; i++)
                {
                    // The break after RemoveAt limits removal to one finished tracker per call. It
                    // also keeps the index loop from skipping the element that shifts into slot i.
                    // Other finished trackers are removed on later calls.
                    if (!trackers[i].IsWork)
                    {
                        trackers[i].Dispose();
                        trackers.RemoveAt(i);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                WriteLog("Process() delete connection error: " + e.Message);
            }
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
