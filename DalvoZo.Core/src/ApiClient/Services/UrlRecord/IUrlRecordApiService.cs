/*
 * Declares a lookup of a URL record by slug, returning the status code and record.
 */
using DalvoZo.Core.ApiClient.Dtos.UrlRecord;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.UrlRecord
{
    public interface IUrlRecordApiService
    {
        Task<(HttpStatusCode, UrlRecordDto)> GetUrlRecordBySlugAsync(string slug);
    }
}
