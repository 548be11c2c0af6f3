/*
 * Works out whether Chrome sends extra safe-browsing data by combining three profile keys:
 * safebrowsing.enhanced, safebrowsing.enabled and its own safebrowsing.scout_reporting_enabled.
 * Enhanced mode forces the value to true and makes the setting unchangeable.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helper;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    internal class ChromeSendBrowsingDataToGoogleSetting : BoolSettingBase
    {
        public ChromeSendBrowsingDataToGoogleSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.ChromeSendBrowsingDataToGoogle, @"safebrowsing.scout_reporting_enabled", false)
        {
        }

        /// <inheritdoc />
        protected override bool ReadCurrentValue()
        {
            var enhancedSafeBrowsingEnabled = IsEnhancedSafeBrowsingEnabled();

            // When the enhanced flag cannot be determined across profiles, the value is the
            // negation of GetRecommendation(false) instead of a file read; the safe-browsing check
            // below falls back the same way.
            if (enhancedSafeBrowsingEnabled == null)
                return !GetRecommendation(false);

            var safeBrowsingEnabled = IsSafeBrowsingEnabled();

            if (safeBrowsingEnabled == null)
                return !GetRecommendation(false);

            // && binds tighter than ||, so enhanced=true gives true outright. Otherwise safe
            // browsing and the scout key must both be true; for example, enhanced=false,
            // enabled=true and scout=false gives false.
            return enhancedSafeBrowsingEnabled.Value || safeBrowsingEnabled.Value && base.ReadCurrentValue();
        }

        /// <inheritdoc/>
        public override bool IsSettable()
        {
            var enhancedSafeBrowsingEnabled = IsEnhancedSafeBrowsingEnabled();

            // Settable only when enhanced mode is known and off, and the base also allows it.
            return enhancedSafeBrowsingEnabled != null && !enhancedSafeBrowsingEnabled.Value && base.IsSettable();
        }

        private bool? IsEnhancedSafeBrowsingEnabled()
        {
            return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, @"safebrowsing.enhanced", false);
        }

        private bool? IsSafeBrowsingEnabled()
        {
            return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, @"safebrowsing.enabled", true);
        }
    }
}
