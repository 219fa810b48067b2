/*
 * Apple sign-in: LoginAsync yields an AppleAccount with the user id, email, full name, first name
 * and a token.
 */
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.DependencyServices
{
    /// <summary>Sign in with Apple (iOS only; no Android implementation).</summary>
    public interface IAppleSignInService
    {
        Task<AppleAccount> LoginAsync();
    }

    public sealed class AppleAccount
    {
        public string UserId { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string Token { get; set; }
    }
}
