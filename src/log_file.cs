/*
 * Appends lines to a file in a directory created on demand, with an optional local timestamp in
 * front of each line, and formats byte lists as hex. Failures are swallowed, so if the file cannot
 * be opened the writer stays null: Write then writes nothing and Dispose has nothing to close.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace brivalio
{
    public class log_file : IDisposable
    {
        private const string DefaultLoggingDirectory = @"log";
        StreamWriter sw;

        public log_file(string file_name)
            : this(DefaultLoggingDirectory, file_name)
        {
        }

        public log_file(string log_directory, string file_name)
        {
            try
            {
                if (!Directory.Exists(log_directory))
                {
                    Directory.CreateDirectory(log_directory);
                }
                // A relative directory, such as the default "log", resolves against the current
                // directory, and true selects append mode.
                sw = new StreamWriter(log_directory + @"\" + file_name, true); // всегда дописываем в конец
                sw.AutoFlush = true;
            }
            catch { }
        }

        public void Dispose()
        {
            try
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
            catch { }
            GC.SuppressFinalize(this);
        }

        public void Write(string data_str, bool is_add_time = true)
        {
            try
            {
                if (sw != null)
                {
                    sw.WriteLine((is_add_time ? DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.fff: ")  : "") + data_str);
                }
            }
            catch { }
        }

        // Получить строку с hex-представлением
        public static string GetHexString(List<byte> data)
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                // Each byte becomes two uppercase hex digits plus a space, so 0x0A, 0xFF gives "0A
                // FF ", and an empty list gives "".
                for (int i = 0; i < data.Count; i++)
                {
                    // получаем heх-байт
                    sb.Append(data[i].ToString("X2") + " ");
                }
            }
            catch { }

            return sb.ToString();
        }
    }
}
