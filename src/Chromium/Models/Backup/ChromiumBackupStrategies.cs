using System;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chromium.Models.Backup
{
    public abstract class ChromiumFileBackupStrategyBase : IBackupStrategy
    {
        protected readonly ICytaLin _log;

        private readonly string[] _fileNames;

        protected ChromiumFileBackupStrategyBase(ICytaLin log, params string[] fileNames)
        {
            _log = log;
            _fileNames = fileNames;
        }

        public bool Backup(string profilePath, string backupPath) => CopyFiles(profilePath, backupPath);

        public bool Restore(string backupPath, string profilePath) => CopyFiles(backupPath, profilePath);

        private bool CopyFiles(string sourcePath, string targetPath)
        {
            var success = true;

            foreach (var fileName in _fileNames.Where(f => File.Exists(Path.Combine(sourcePath, f))))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(targetPath, fileName)));
                    File.Copy(Path.Combine(sourcePath, fileName), Path.Combine(targetPath, fileName), true);
                }
                catch (Exception e)
                {
                    _log?.Error($@"Error while copying {fileName}", e);
                    success = false;
                }
            }

            return success;
        }
    }

    public class ChromiumBookmarkBackupStrategy : ChromiumFileBackupStrategyBase
    {
        public ChromiumBookmarkBackupStrategy(ICytaLin log) : base(log, @"Bookmarks")
        {
        }
    }

    public class ChromiumSettingBackupStrategy : ChromiumFileBackupStrategyBase
    {
        public ChromiumSettingBackupStrategy(ICytaLin log) : base(log, @"Preferences", @"Secure Preferences")
        {
        }
    }

    public class ChromiumCookiesBackupStrategy : ChromiumFileBackupStrategyBase
    {
        public ChromiumCookiesBackupStrategy(ICytaLin log) : base(log, Path.Combine(@"Network", @"Cookies"))
        {
        }
    }

    public class ChromiumHistoryBackupStrategy : ChromiumFileBackupStrategyBase
    {
        public ChromiumHistoryBackupStrategy(ICytaLin log) : base(log, @"History")
        {
        }
    }

    public class ChromiumPasswordBackupStrategy : ChromiumFileBackupStrategyBase
    {
        public ChromiumPasswordBackupStrategy(ICytaLin log) : base(log, @"Login Data")
        {
        }
    }
}
