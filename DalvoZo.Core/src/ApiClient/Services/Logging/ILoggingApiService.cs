/*
 * Declares one call that sends a LogDto and gets the status with an untyped body.
 */
using DalvoZo.Core.ApiClient.Dtos.Logging;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Logging
{
    public interface ILoggingApiService
    {
        Task<(HttpStatusCode code, object response)> InsertLogAsync(LogDto log);
    }
}
