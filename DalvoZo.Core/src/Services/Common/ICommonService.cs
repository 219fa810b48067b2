/*
 * Shared backend calls: setting the language by id, looking up a url record by slug, reading named
 * settings as a name-to-value map, getting update settings for a store, and reading the server
 * time, which may be null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.Models.Settings;

namespace DalvoZo.Core.Services.Common
{
    public interface ICommonService
    {
        Task SetLanguageAsync(int languageId);
        Task<UrlRecordModel> GetUrlRecordBySlugAsync(string slug);
        Task<IDictionary<string, string>> GetSettingsAsync(IList<string> settingsNames);
        Task<BackendSettingsModel> GetUpdateSettingsAsync(Store store);
        Task<DateTime?> GetServerTimeAsync();
    }
}
