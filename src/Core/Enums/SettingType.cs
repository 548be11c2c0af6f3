namespace TorroVia.Core.Enums
{
    public enum SettingType
    {
        ChromeAntiPhishing,
        ChromeSendBrowsingDataToGoogle,
        ChromeSendCrashReport,
        ChromeSendUrl,
        ChromeSubmitWrongUrl,
        ChromiumAutoFillPaymentInfo,
        ChromiumAutoFillAddresses,
        ChromiumDoNotTrack,
        ChromiumSavePasswords,
        ChromiumSpellingCheck,
        ChromiumPaymentInfoCheck
    }
}
