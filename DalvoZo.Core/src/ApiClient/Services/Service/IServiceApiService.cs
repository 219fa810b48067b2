/*
 * Declares two calls on the service sheet model: fetching one, and creating one from a filled
 * model, which returns the same type.
 */
using DalvoZo.Core.ApiClient.Dtos.Service;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Service
{
    public interface IServiceApiService
    {
        Task<(HttpStatusCode, ServiceSheetModelDto )> GetServiceSheedAsync();
        Task<(HttpStatusCode, ServiceSheetModelDto)> CreateServiceSheetAsync(ServiceSheetModelDto model);
    }
}
