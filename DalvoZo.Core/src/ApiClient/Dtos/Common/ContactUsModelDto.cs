/*
 * Contact form model that adds the sender's name, email and enquiry to the inherited
 * SuccessfullySent and Result fields.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Common
{
    public sealed record ContactUsModelDto : ContactUsResultModelDto
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Enquiry { get; set; }
    }
}
