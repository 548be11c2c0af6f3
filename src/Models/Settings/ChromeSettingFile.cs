/*
 * A Chrome-named JSON setting file that only passes the path and log on to JsonSettingFile.
 */
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeSettingFile : JsonSettingFile
    {
        public ChromeSettingFile(string fullPath, ICytaLin log) : base(fullPath, log)
        {
        }
    }
}
