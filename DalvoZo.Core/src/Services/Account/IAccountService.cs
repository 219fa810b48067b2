/*
 * Account calls for the app: sign-in by email and password or by an external provider with its
 * access token, logout, registration, password recovery and reset, customer lookup by guid,
 * reading and updating customer info, password change, GDPR data download and account deletion.
 */
using System;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Authentication;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Authentication;
using DalvoZo.Core.ApiClient.Dtos.Customer;
using DalvoZo.Core.Models.Account;

namespace DalvoZo.Core.Services.Account
{
    public interface IAccountService
    {
        /// <summary>
        /// Every parameter has a default, so a call with no arguments compiles; what empty
        /// credentials lead to is up to the implementation.
        /// </summary>
        Task<AuthenticateResponse> AuthenticateAsync(string email = "", string password = "", bool transferCartItems = false, bool isApplicationLoading = false);
        Task<AuthenticateResponse> ExternalAuthenticateAsync(ExternalAuthenticationMethod externalAuthenticationMethod, ExternalUserModel externalUser, string accessToken);
        Task LogoutAsync();
        Task RegisterAsync(string email, string password);
        Task SendPasswordRecoveryEmailAsync(string email);
        Task ValidateResetPasswordLinkDataAsync(string resetPasswordToken, string email, Guid customerGuid);
        Task ResetPasswordAsync(string resetPasswordToken, string email, Guid customerGuid, ResetPasswordDto resetPasswordRequest);
        Task<CustomerDto> GetCustomerByGuidAsync(Guid guid);
        Task<CustomerInfoModelDto> GetCustomerInfoAsync();
        Task<CustomerInfoModelDto> UpdateCustomerInfoAsync(CustomerInfoModelDto customerInfo);
        Task ChangePasswordAsync(ChangePasswordModelDto changePasswordRequest);
        Task DownloadGdprCustomerInfoAsync();
        Task DeleteAccountAsync();
    }
}
