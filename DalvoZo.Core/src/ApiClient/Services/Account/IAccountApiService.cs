/*
 * Declares async token lookups; only the administrator one accepts a refresh flag, off by default.
 */
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Account
{
    public interface IAccountApiService
    {
        Task<string> GetAdministratorTokenAsync(bool forceRefreshToken = false);

        Task<string> GetCurrentCustomerTokenAsync();
    }
}
