using System.Linq;
using TorroVia.Chromium.Models;

namespace TorroVia.Core.Helper
{
    public static class ProfileSettingHelper
    {
        public static bool? GetBoolSettingValueFromAllProfileSettingFiles(ChromiumBrowserBase browser, string name, bool fallbackValue)
        {
            var values = browser.GetAllProfileSettingFiles().Select(f => f.ReadBoolSetting(name, fallbackValue)).Distinct().ToList();
            return values.Count == 1 ? values[0] : (bool?)null;
        }

        public static bool WriteBoolSettingToAllProfileSettingFiles(ChromiumBrowserBase browser, string name, bool value)
        {
            var results = browser.GetAllProfileSettingFiles().Select(f => f.WriteBoolSetting(name, value)).ToList();
            return results.Count > 0 && results.All(r => r);
        }
    }
}
