/*
 * Declares the settings lookups: a batch of named settings returned as a name-to-value dictionary,
 * and update settings requested for one app store.
 */
using DalvoZo.Core.ApiClient.Dtos.Settings;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Settings
{
    public interface ISettingsApiService
    {
        public Task<(HttpStatusCode, IDictionary<string, string>)> GetSettingsAsync(IList<string> settingsNames);

        public Task<(HttpStatusCode, BackendSettingsModelDto)> GetUpdateSettingsAsync(DalvoZo.Core.Domain.Store store);
    }
}
