/*
 * Loads and saves the program's config object as XML in config.xml, a path relative to the current
 * working directory, through one lazily created shared instance. GetConfig falls back to a new
 * config on any read, parse or Check failure, so callers always receive an object. SetConfig
 * writes only a config whose Check returns true.
 */
using System;
using System.IO.Ports;
using System.Xml.Serialization;
using System.IO;
namespace brivalio
{
    class config_manager
    {
        private static config_manager self = null;
        private const string ConfigFileName = "config.xml";
        public static config_manager Instance(){
            if (self == null)
			{
				self = new config_manager();
			}
			return self;
        }
        private config_manager()
        {
        }
        public config GetConfig()
        {
            config cfg = null;
            try
            {
                using (StreamReader sr = new StreamReader(ConfigFileName))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(config));
                    config tmp_cfg = (config)xmlSerializer.Deserialize(sr);
                    if (tmp_cfg.Check())
                    {
                        cfg = tmp_cfg;
                    }
                    else
                    {
                        // Thrown only to reach the catch below, so a file that fails Check is
                        // handled the same way as a missing or unreadable one.
                        throw new Exception();
                    }
                }
            }
            catch
            {
                cfg = new config();
            }
            return cfg;
        }

        public void SetConfig(config cfg)
        {
            if (cfg.Check())
            {
                // The file is overwritten, not appended to; a config that fails Check is dropped
                // without any error reaching the caller.
                using (StreamWriter sw = new StreamWriter(ConfigFileName))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(config));
                    xmlSerializer.Serialize(sw, cfg);
                }
            }

        }
    }
}
