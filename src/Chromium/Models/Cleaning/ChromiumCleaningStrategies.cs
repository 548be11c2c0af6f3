using System;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chromium.Models.Cleaning
{
    public abstract class ChromiumCleaningStrategyBase : ICleaningStrategy
    {
        protected readonly ChromiumBrowserBase _browser;

        protected readonly ICytaLin _log;

        private readonly string _databaseName;

        private readonly string _sql;

        private readonly string[] _folderNames;

        protected ChromiumCleaningStrategyBase(ChromiumBrowserBase browser, ICytaLin log, string databaseName, string sql, params string[] folderNames)
        {
            _browser = browser;
            _log = log;
            _databaseName = databaseName;
            _sql = sql;
            _folderNames = folderNames;
        }

        public bool Clean()
        {
            var success = true;

            foreach (var profilePath in _browser.GetProfilePaths())
            {
                try
                {
                    foreach (var folderPath in _folderNames.Select(f => Path.Combine(profilePath, f)).Where(Directory.Exists))
                        Directory.Delete(folderPath, true);

                    if (_databaseName != null && File.Exists(Path.Combine(profilePath, _databaseName)))
                    {
                        using (var connection = new SqliteConnection($@"Data Source={Path.Combine(profilePath, _databaseName)}"))
                        using (var command = new SqliteCommand(_sql, connection))
                        {
                            connection.Open();
                            AddParameters(command.Parameters);
                            command.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception e)
                {
                    _log?.Error($@"Error while cleaning {profilePath}", e);
                    success = false;
                }
            }

            return success;
        }

        protected virtual void AddParameters(SqliteParameterCollection parameters)
        {
        }
    }

    public class ChromiumCacheCleaningStrategy : ChromiumCleaningStrategyBase
    {
        public ChromiumCacheCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log) : base(browser, log, null, null, @"Cache", @"Code Cache", @"GPUCache")
        {
        }
    }

    public class ChromiumDomCookieCleaningStrategy : ChromiumCleaningStrategyBase
    {
        public ChromiumDomCookieCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log) : base(browser, log, null, null, @"Local Storage")
        {
        }
    }

    public class ChromiumSiteDataCleaningStrategy : ChromiumCleaningStrategyBase
    {
        public ChromiumSiteDataCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log) : base(browser, log, null, null, @"IndexedDB", @"Service Worker")
        {
        }
    }

    public class ChromiumHistoryCleaningStrategy : ChromiumCleaningStrategyBase
    {
        public ChromiumHistoryCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log) : base(browser, log, @"History", @"DELETE FROM visits; DELETE FROM urls;")
        {
        }
    }

    public class ChromiumDownloadListCleaningStrategy : ChromiumCleaningStrategyBase
    {
        public ChromiumDownloadListCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log) : base(browser, log, @"History", @"DELETE FROM downloads; DELETE FROM downloads_url_chains;")
        {
        }
    }

    public class ChromiumFormDataCleaningStrategy : ChromiumCleaningStrategyBase
    {
        public ChromiumFormDataCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log) : base(browser, log, @"Web Data", @"DELETE FROM autofill;")
        {
        }
    }

    public class ChromiumPasswordCleaningStrategy : ChromiumCleaningStrategyBase
    {
        public ChromiumPasswordCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log) : base(browser, log, @"Login Data", @"DELETE FROM logins;")
        {
        }
    }

    public class ChromiumCookieCleaningStrategy : ChromiumCleaningStrategyBase
    {
        private readonly IAppSettings _appSettings;

        public ChromiumCookieCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log, IAppSettings appSettings)
            : base(browser, log, Path.Combine(@"Network", @"Cookies"), @"DELETE FROM cookies WHERE NOT EXISTS (SELECT 1 FROM json_each($keptDomains) WHERE host_key = value OR host_key LIKE '%.' || value);")
        {
            _appSettings = appSettings;
        }

        /// <inheritdoc />
        protected override void AddParameters(SqliteParameterCollection parameters)
        {
            parameters.AddWithValue(@"$keptDomains", JsonConvert.SerializeObject(_appSettings?.CookieDomainsToKeep ?? new string[0]));
        }
    }
}
