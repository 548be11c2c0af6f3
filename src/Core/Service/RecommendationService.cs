using TorroVia.Core.Enums;

namespace TorroVia.Core.Service
{
    public class RecommendationService
    {
        public bool GetRecommendation(SettingType settingType) => settingType == SettingType.ChromeAntiPhishing || settingType == SettingType.ChromiumDoNotTrack;
    }
}
