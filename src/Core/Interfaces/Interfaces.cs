using System.Collections.Generic;

namespace TorroVia.Core.Interfaces
{
    public interface ISetting
    {
        void Refresh();

        bool IsSettable();
    }

    public interface ISettingFile
    {
        bool ReadBoolSetting(string name, bool fallbackValue);

        bool WriteBoolSetting(string name, bool value);
    }

    public interface IAnonymize
    {
        bool IsUserAgentAnonymized();

        bool SetUserAgentAnonymized(bool enabled);
    }

    public interface IBrowserExtensionInfoProvider
    {
        bool IsExtensionInstalled(string extensionId, bool checkForAllProfiles = false);

        bool IsExtensionActive(string extensionId, bool checkForAllProfiles = false);
    }

    public interface IPreferencesSyncable
    {
        bool IsPreferencesSyncEnabled();

        bool DisablePreferencesSync();
    }

    public interface IAppSettings
    {
        IEnumerable<string> CookieDomainsToKeep { get; }
    }

    public interface IBackupStrategy
    {
        bool Backup(string profilePath, string backupPath);

        bool Restore(string backupPath, string profilePath);
    }

    public interface ICleaningStrategy
    {
        bool Clean();
    }
}
