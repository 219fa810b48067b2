/*
 * Declares the gift calls: fetching available gifts and selecting one by id, where the selection
 * returns the raw RestSharp response instead of a DTO.
 */
using DalvoZo.Core.ApiClient.Dtos.Gifts;
using RestSharp;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.ShoppingCart
{
    public interface IGiftsApiService
    {
        Task<(HttpStatusCode, GiftsModelDto)> GetGiftsAsync(int imageSize = 0);

        Task<(HttpStatusCode, RestResponse)> SelectGiftAsync(int id);
    }
}
