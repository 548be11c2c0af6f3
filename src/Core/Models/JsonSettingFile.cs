using System;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models
{
    public class JsonSettingFile : ISettingFile
    {
        private readonly string _fullPath;

        private readonly ICytaLin _log;

        public JsonSettingFile(string fullPath, ICytaLin log)
        {
            _fullPath = fullPath;
            _log = log;
        }

        public JToken GetToken(string name)
        {
            try
            {
                return File.Exists(_fullPath) ? JObject.Parse(File.ReadAllText(_fullPath)).SelectToken(name) : null;
            }
            catch (Exception e)
            {
                _log?.Error($@"Error while reading {_fullPath}", e);
                return null;
            }
        }

        public bool ReadBoolSetting(string name, bool fallbackValue) => GetToken(name) is JValue value && value.Type == JTokenType.Boolean ? (bool)value : fallbackValue;

        public bool WriteBoolSetting(string name, bool value)
        {
            try
            {
                var root = JObject.Parse(File.ReadAllText(_fullPath));
                JToken setting = value;

                foreach (var part in name.Split('.').Reverse())
                    setting = new JObject(new JProperty(part, setting));

                root.Merge(setting);
                File.WriteAllText(_fullPath, root.ToString(Formatting.None));
                return true;
            }
            catch (Exception e)
            {
                _log?.Error($@"Error while writing {_fullPath}", e);
                return false;
            }
        }
    }
}
