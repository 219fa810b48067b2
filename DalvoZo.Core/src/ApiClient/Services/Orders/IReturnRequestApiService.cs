/*
 * Declares the guest return-request calls, chained by type: a FindOrderModelDto is fetched, filled
 * and sent to find the order, which yields a ReturnRequestModelDto. That model, or one loaded by
 * order id, is then submitted for the order.
 */
using DalvoZo.Core.ApiClient.Dtos.GuestReturnRequest;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Orders
{
    public interface IReturnRequestApiService
    {
        public Task<(HttpStatusCode, FindOrderModelDto)> GetFindOrderModelAsync();
        public Task<(HttpStatusCode, ReturnRequestModelDto)> FindOrderAsync(FindOrderModelDto model);
        public Task<(HttpStatusCode, ReturnRequestModelDto)> GetReturnRequestModelAsync(int orderId);
        public Task<(HttpStatusCode, string)> SubmitReturnRequestAsync(int orderId, ReturnRequestModelDto modelDto);
    }
}
