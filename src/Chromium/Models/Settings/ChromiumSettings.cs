using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;

namespace TorroVia.Chromium.Models.Settings
{
    public class ChromiumAutoFillPaymentInfoSetting : BoolSettingBase
    {
        public ChromiumAutoFillPaymentInfoSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.ChromiumAutoFillPaymentInfo, @"autofill.credit_card_enabled", true)
        {
        }
    }

    public class ChromiumAutoFillAddressesSetting : BoolSettingBase
    {
        public ChromiumAutoFillAddressesSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.ChromiumAutoFillAddresses, @"autofill.profile_enabled", true)
        {
        }
    }

    public class ChromiumDoNotTrackSetting : BoolSettingBase
    {
        public ChromiumDoNotTrackSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.ChromiumDoNotTrack, @"enable_do_not_track", false)
        {
        }
    }

    public class ChromiumSavePasswordsSetting : BoolSettingBase
    {
        public ChromiumSavePasswordsSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.ChromiumSavePasswords, @"credentials_enable_service", true)
        {
        }
    }

    public class ChromiumSpellingCheckSetting : BoolSettingBase
    {
        public ChromiumSpellingCheckSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.ChromiumSpellingCheck, @"spellcheck.use_spelling_service", false)
        {
        }
    }

    public class ChromiumPaymentInfoCheckSetting : BoolSettingBase
    {
        public ChromiumPaymentInfoCheckSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.ChromiumPaymentInfoCheck, @"payments.can_make_payment_enabled", true)
        {
        }
    }
}
