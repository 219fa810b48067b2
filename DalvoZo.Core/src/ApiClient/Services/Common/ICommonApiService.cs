/*
 * Declares two service contracts in one file: common calls for language switching, contact form
 * sending and a UTC server time string, and a separate lookup of the current public IP address.
 */
using DalvoZo.Core.ApiClient.Dtos.Common;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Common
{
    public interface ICommonApiService
    {
        Task<(HttpStatusCode code, object response)> SetLanguageAsync(int languageId);

        Task<(HttpStatusCode code, ContactUsModelDto response)> ContactUsSendAsync(ContactUsModelDto model);

        Task<(HttpStatusCode code, string response)> GetServerTimeUtcStringAsync();
    }

    public interface IIpifyApiService
    {
        Task<(HttpStatusCode code, PublicIpAddressDto response)> GetCurrentPublicIpAddressAsync();
    }
}
