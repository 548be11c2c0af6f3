using CytaLin.Commons.Interfaces;
using TorroVia.Chromium.Models;
using TorroVia.Core.Enums;
using TorroVia.Core.Helper;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models
{
    public abstract class BoolSettingBase : ISetting
    {
        protected readonly ChromiumBrowserBase _browser;

        protected readonly ICytaLin _log;

        private readonly ISetting _parentSetting;

        protected BoolSettingBase(ChromiumBrowserBase browser, ISetting parentSetting, ICytaLin log, SettingType settingType, string name, bool fallbackValue)
        {
            _browser = browser;
            _parentSetting = parentSetting;
            _log = log;
            SettingType = settingType;
            Name = name;
            FallbackValue = fallbackValue;
        }

        public string Name { get; }

        public bool FallbackValue { get; }

        public SettingType SettingType { get; }

        public bool Value { get; private set; }

        protected virtual bool ReadCurrentValue() => ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, Name, FallbackValue) ?? !GetRecommendation(false);

        protected virtual bool WriteNewValue(bool newValue) => ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, Name, newValue);

        public virtual bool IsSettable() => !(_parentSetting is BoolSettingBase parentSetting) || parentSetting.Value;

        public bool GetRecommendation(bool fallbackValue) => _browser._recommendationService?.GetRecommendation(SettingType) ?? fallbackValue;

        public void Refresh() => Value = ReadCurrentValue();

        public bool SetValue(bool newValue)
        {
            var written = IsSettable() && WriteNewValue(newValue);
            Refresh();
            return written;
        }
    }
}
