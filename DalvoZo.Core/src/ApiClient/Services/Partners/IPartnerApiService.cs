/*
 * Declares the partner calls: loading the landing model, loading one partner's details by id, and
 * applying, which answers with a details model.
 */
using DalvoZo.Core.ApiClient.Dtos.Partner;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Partners
{
    public interface IPartnerApiService
    {
        Task<(HttpStatusCode, PartnerLandingModelDto)> GetLandingAsync();
        Task<(HttpStatusCode, PartnerDetailsModelDto)> GetPartnerDetailsAsync(int partnerId);
        Task<(HttpStatusCode, PartnerDetailsModelDto)> ApplyAsync(PartnerApplyModelDto applyModel);
    }
}
