/*
 * Maps Chrome's alternate_error_pages.enabled preference onto a boolean setting; reading and
 * writing come entirely from BoolSettingBase.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeSubmitWrongUrlsSetting : BoolSettingBase
    {
        public ChromeSubmitWrongUrlsSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.ChromeSubmitWrongUrl, @"alternate_error_pages.enabled", true)
        {
        }
    }
}
