/*
 * Wraps two service-sheet calls on top of the base class's RequestAsync helper: a GET that reads
 * the sheet and a POST that sends one. Each returns the status code with the model. If a call
 * throws, the exception is swallowed and the call returns ApiDefaults.ClientExceptionStatusCode
 * with a null model.
 */
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos.Service;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;

namespace DalvoZo.Core.ApiClient.Services.Service
{
    public sealed class ServiceApiService : BaseApiService, IServiceApiService
    {
        #region Ctor

        public ServiceApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the helper's status and model tuple unchanged.
        /// </summary>
        public async Task<(HttpStatusCode, ServiceSheetModelDto)> GetServiceSheedAsync()
        {
            try
            {
                return await RequestAsync<ServiceSheetModelDto>(ApiDefaults.GetServiceSheetEndpoint, Method.Get);
            }
            catch
            {
                // Because every exception is caught here, callers see a failure only through the
                // status code and a null model, never as a thrown error.
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, ServiceSheetModelDto)> CreateServiceSheetAsync(ServiceSheetModelDto serviceSheetModel){
            try
            {
                return await RequestAsync<ServiceSheetModelDto>(ApiDefaults.CreateServiceSheetEndpoint, Method.Post, serviceSheetModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        #endregion
    }
}
