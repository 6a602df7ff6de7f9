/*
 * Reads a HEX file line by line, keeps every parsed record, and appends the data bytes of type-0
 * records in file order into one flat buffer. Record addresses are not used, so gaps between
 * records are not padded.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace brivalio
{
    class hex_file
    {
        private List<hex_string> hex_data = new List<hex_string>();
        private List<byte> raw_data = new List<byte>();
        public List<byte> RawData { get { return raw_data; } }
        public List<hex_string> HexStringData { get { return hex_data; } }

        public hex_file(string _hex_file)
        {
            using (StreamReader file = File.OpenText(_hex_file))
            {
                string str = "";
                while ((str = file.ReadLine()) != null)
                {
                    // A malformed line throws from hex_string and aborts the whole load; a blank
                    // line also throws because it has no colon.
                    hex_string hs = new hex_string(str);
                    hex_data.Add(hs);

                    if (hs.Type == 0)
                    {
                        raw_data.AddRange(hs.Data);
                    }

                }
                file.Close();
            }
        }
    }
}
