/*
 * Declares the Oney calls: legal mention text, price thresholds, installment options for a product
 * price or for checkout, and posting a chosen installment by id. Each result pairs the HTTP status
 * code with the body.
 */
using DalvoZo.Core.ApiClient.Dtos.Oney;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Oney
{
    public interface IOneyApiService
    {
        Task<(HttpStatusCode, string)> GetLegalMentionsAsync();

        Task<(HttpStatusCode, OneyThresholdModelDto)> GetPriceValueTresholdsAsync();

        Task<(HttpStatusCode, ProductDetailsInstallmentModelDto)> GetProductInstallmentsAsync(decimal productPrice);

        Task<(HttpStatusCode, PublicPaymentModelDto)> GetCheckoutInstallmentsAsync();

        Task<(HttpStatusCode, PublicPaymentModelDto)> PostInstallmentsAsync(string installmentId);
    }
}
