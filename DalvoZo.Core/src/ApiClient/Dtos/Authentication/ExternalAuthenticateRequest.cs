/*
 * Sealed record bundling an external provider's identifiers, email, access token and provider name
 * with a guest id and a coupon-code flag.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Authentication;

public sealed record ExternalAuthenticateRequest : BaseDto
{
    public string ExternalIdentifier { get; set; }

    public string Email { get; set; }

    public string ExternalDisplayIdentifier { get; set; }

    public string AccessToken { get; set; }

    public string ProviderSystemName { get; set; }

    public int GuestId { get; set; }

    public bool IncludeCouponCodes { get; set; }
}
