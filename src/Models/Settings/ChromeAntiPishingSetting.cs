/*
 * Maps Chrome's safebrowsing.enabled preference onto a boolean setting entirely through
 * BoolSettingBase; GetAllSettings also uses it as the parent of the browsing-data setting.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeAntiPishingSetting : BoolSettingBase
    {
        public ChromeAntiPishingSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting) 
            : base(browser, parentSetting, log, SettingType.ChromeAntiPhishing, @"safebrowsing.enabled", true)
        {
        }
    }
}
