/*
 * Wraps the common, settings and URL-record API clients to set the language, resolve a slug, read
 * named settings, read update settings and read the server time. Each method checks the status
 * first, and on Unauthorized awaits accountService.LogoutAsync and ends with null or no value. How
 * other statuses end differs per method, as noted on each.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.ApiClient.Services.Common;
using DalvoZo.Core.ApiClient.Services.Settings;
using DalvoZo.Core.ApiClient.Services.UrlRecord;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.Models.Settings;
using DalvoZo.Core.Services.Account;

namespace DalvoZo.Core.Services.Common
{
    public sealed class CommonService : ICommonService
    {
        private readonly IAccountService accountService;
        private readonly ICommonApiService commonApiService;
        private readonly ISettingsApiService settingsApiService;
        private readonly IUrlRecordApiService urlRecordApiService;

        public CommonService(IAccountService accountService, ICommonApiService commonApiService,
            ISettingsApiService settingsApiService, IUrlRecordApiService urlRecordApiService)
        {
            this.accountService = accountService;
            this.commonApiService = commonApiService;
            this.settingsApiService = settingsApiService;
            this.urlRecordApiService = urlRecordApiService;
        }

        /// <summary>
        /// Unauthorized logs out and returns quietly, so the caller sees no error; any other non-OK
        /// status throws a CustomException with the generic message.
        /// </summary>
        public async Task SetLanguageAsync(int languageId)
        {
            var (httpStatusCode, _) = await commonApiService.SetLanguageAsync(languageId);
            if (httpStatusCode == HttpStatusCode.Unauthorized)
            {
                await accountService.LogoutAsync();
                return;
            }

            if (httpStatusCode != HttpStatusCode.OK)
                throw new CustomException(Defaults.GenericErrorMessage);
        }

        public async Task<UrlRecordModel> GetUrlRecordBySlugAsync(string slug)
        {
            var (httpStatusCode, urlRecordDto) = await urlRecordApiService.GetUrlRecordBySlugAsync(slug);
            if (httpStatusCode == HttpStatusCode.Unauthorized)
            {
                await accountService.LogoutAsync();
                return null;
            }

            // A non-OK status and a null DTO both yield null, so callers get null with no way to
            // tell which case occurred.
            return httpStatusCode != HttpStatusCode.OK || urlRecordDto == null
                ? null
                : App.Mapper.Map<UrlRecordModel>(urlRecordDto);
        }

        public async Task<IDictionary<string, string>> GetSettingsAsync(IList<string> settingsNames)
        {
            var (httpStatusCode, settingsDict) = await settingsApiService.GetSettingsAsync(settingsNames);
            // The check is inverted: every status but Unauthorized returns here, giving the raw
            // dictionary only on OK and null otherwise, so only Unauthorized falls through to the
            // logout.
            if (httpStatusCode != HttpStatusCode.Unauthorized)
                return httpStatusCode != HttpStatusCode.OK ? null : settingsDict;
            await accountService.LogoutAsync();
            return null;
        }

        public async Task<BackendSettingsModel> GetUpdateSettingsAsync(Store store)
        {
            var (httpStatusCode, updateSettingsDto) = await settingsApiService.GetUpdateSettingsAsync(store);
            // Any status other than Unauthorized, error statuses included, passes whatever DTO
            // came back to the mapper, so the result depends on how the mapper treats that DTO.
            if (httpStatusCode != HttpStatusCode.Unauthorized)
                return App.Mapper.Map<BackendSettingsModel>(updateSettingsDto);
            await accountService.LogoutAsync();
            return null;
        }

        public async Task<DateTime?> GetServerTimeAsync()
        {
            var (httpStatusCode, serverTimeUtcAsString) = await commonApiService.GetServerTimeUtcStringAsync();
            if (httpStatusCode == HttpStatusCode.Unauthorized)
            {
                await accountService.LogoutAsync();
                return null;
            }

            if (httpStatusCode != HttpStatusCode.OK || serverTimeUtcAsString == null)
                return null;
            // The string is parsed with the invariant culture so the device locale does not change
            // how the date is read; text that can't be parsed throws FormatException to the
            // caller.
            return Convert.ToDateTime(serverTimeUtcAsString, CultureInfo.InvariantCulture);
        }
    }
}
