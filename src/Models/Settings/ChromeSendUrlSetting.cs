/*
 * Maps Chrome's search.suggest_enabled preference onto a boolean setting, relying on
 * BoolSettingBase for reading and writing it.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeSendUrlSetting : BoolSettingBase
    {
        public ChromeSendUrlSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.ChromeSendUrl, @"search.suggest_enabled", true)
        {
        }
    }
}
