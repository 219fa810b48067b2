/*
 * Sealed record carrying a customer's email, username, id and token, plus current language culture
 * and currency formatting, all settable.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Authentication;

public sealed record AuthenticateResponse : BaseDto
{
    public string Email { get; set; }

    public string Username { get; set; }

    public int CustomerId { get; set; }

    public string Token { get; set; }

    public string CurrentLanguageCultureName { get; set; }

    public string CurrentCustomerCurrencyFormatting { get; set; }
}
