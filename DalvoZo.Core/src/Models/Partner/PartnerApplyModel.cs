/*
 * Application form data for a partner: the partner id and SeName plus the applicant's name, email
 * and phone.
 */
namespace DalvoZo.Core.Models.Partner;

public sealed class PartnerApplyModel : SimpleModel
{
    public int PartnerId { get; set; }
    public string SeName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
}
