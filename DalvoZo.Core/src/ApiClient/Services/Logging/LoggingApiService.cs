using DalvoZo.Core.ApiClient.Dtos.Logging;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Logging
{
    /// <inheritdoc />
    public sealed class LoggingApiService : BaseApiService, ILoggingApiService
    {
        private readonly IAccountApiService accountApiService;
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="accountApiService">Account Api Service</param>
        public LoggingApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
            this.accountApiService = accountApiService;
        }

        /// <summary>
        /// Inserts a log entry in the remote server.
        /// Retries once with a refreshed administrator token if the first attempt does not return OK
        /// </summary>
        /// <param name="log">The log entry</param>
        /// <returns></returns>
        public async Task<(HttpStatusCode code, object response)> InsertLogAsync(LogDto log)
        {
            try
            {
                (HttpStatusCode httpStatus, object content) = await RequestAsync<object>(
                    endpoint: ApiDefaults.InsertLogEndpoint,
                    method: Method.Post,
                    body: log,
                    isAdministratorRequest: true);

                if (httpStatus != HttpStatusCode.OK)
                {
                    await accountApiService.GetAdministratorTokenAsync(true);
                    (httpStatus, content) = await RequestAsync<object>(
                        endpoint: ApiDefaults.InsertLogEndpoint,
                        method: Method.Post,
                        body: log,
                        isAdministratorRequest: true);
                }

                return (httpStatus, content);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
