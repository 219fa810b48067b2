/*
 * One consent entry: the message to show, whether acceptance is required, the message tied to that
 * requirement, and the accepted state.
 */
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Customer
{
    public sealed record GdprConsentModelDto : EntityModelDto
    {
        public string Message { get; set; }
        public bool IsRequired { get; set; }
        public string RequiredMessage { get; set; }
        public bool Accepted { get; set; }
    }
}
