/*
 * Carries what a partner application needs: the partner's numeric id, its SeName and the
 * applicant's name, email and phone, any of which may be null.
 */
#nullable enable
namespace DalvoZo.Core.ApiClient.Dtos.Partner
{
    public sealed record PartnerApplyModelDto : ModelDto
    {
        public int PartnerId { get; set; }

        public string? SeName { get; set; }

        public string? FirstName { get; set; }

        public string? LastName { get; set; }

        public string? Email { get; set; }

        public string? PhoneNumber { get; set; }
    }
}
