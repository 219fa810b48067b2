/*
 * Downloads a file from a url under a title, sending the given request headers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.DependencyServices
{
    public interface ILocalStorageService
    {
        Task DownloadFileAsync(string url, string title, IDictionary<string, string> headerParameters);
    }
}
