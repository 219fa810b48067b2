/*
 * Request body for signing in, carrying email and password, guest flags and id, and flags for
 * moving cart items and including coupon codes.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Authentication
{
    public sealed record AuthenticateRequest : BaseDto
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public bool IsGuest { get; set; }
        public int GuestId { get; set; }
        public bool TransferCartItems { get; set; }
        public bool IncludeCouponCodes { get; set; }
    }
}
