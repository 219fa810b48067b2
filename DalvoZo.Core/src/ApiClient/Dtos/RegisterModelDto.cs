/*
 * Registration data: email, password and GDPR consent entries, sent inside RegisterRequest
 * together with extra form fields.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Customer;

namespace DalvoZo.Core.ApiClient.Dtos
{
    public sealed record RegisterModelDto : ModelDto
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public List<GdprConsentModelDto> GdprConsents { get; set; }
    }
}
