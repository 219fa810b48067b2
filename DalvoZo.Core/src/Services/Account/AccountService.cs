/*
 * Manages the app's customer session and account calls against a remote shop API, keeping session
 * state in Xamarin.Essentials SecureStorage. AuthenticateAsync and ExternalAuthenticateAsync write
 * the customer id, token and profile values that GetCurrentCustomerTokenAsync and
 * DownloadGdprCustomerInfoAsync later read. LogoutAsync blanks those keys and then calls
 * AuthenticateAsync with no arguments, so logging out always ends in a fresh guest session. The
 * customer API wrappers each call LogoutAsync on a 401 and return an empty object instead of
 * throwing. Every other non-success status becomes a CustomException, either with a
 * status-specific message or with Defaults.GenericErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using DalvoZo.Core.ApiClient;
using DalvoZo.Core.ApiClient.Domain.Authentication;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Authentication;
using DalvoZo.Core.ApiClient.Dtos.Customer;
using DalvoZo.Core.ApiClient.Services.Account;
using DalvoZo.Core.ApiClient.Services.Authentication;
using DalvoZo.Core.ApiClient.Services.Customer;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Infrastructure;
using DalvoZo.Core.Models.Account;
using DalvoZo.Core.Services.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.FacebookClient;
using Plugin.GoogleClient;

namespace DalvoZo.Core.Services.Account
{
    /// <summary>
    /// Implements both the app-facing and the API-facing account interfaces, so a single instance
    /// serves both roles.
    /// </summary>
    public sealed class AccountService : IAccountService, IAccountApiService
    {
        private readonly ILocalStorageService localStorageService;
        private readonly INotificationService notificationService;

        /// <summary>
        /// Both collaborators come from the Xamarin.Forms DependencyService once, at construction.
        /// The API services, by contrast, are resolved through DependencyInjection on each call.
        /// </summary>
        public AccountService()
        {
            localStorageService
                = DependencyService.Resolve<ILocalStorageService>();
            notificationService
                = DependencyService.Resolve<INotificationService>();
        }

        public async Task<string> GetAdministratorTokenAsync(bool forceRefreshToken = false)
        {
            // Returns the cached administrator token unless a refresh is forced. A blank cached
            // value also triggers a new login.
            var existingToken = await SecureStorage.GetAsync(Defaults.AdministratorTokenKey);

            if (!string.IsNullOrWhiteSpace(existingToken) && forceRefreshToken == false)
            {
                return existingToken;
            }

            var authenticateRequest = new AuthenticateRequest
            {
                Email = Defaults.AdministratorEmail,
                Password = Defaults.AdministratorSecret
            };

            var (statusCode, authenticateResponse)
                = await DependencyInjection
                    .Resolve<IAuthenticationApiService>()
                    .AuthenticateAsync(authenticateRequest);

            // Failure returns an empty string rather than throwing. The previously cached token is
            // left in storage untouched.
            if (statusCode != HttpStatusCode.OK)
            {
                return string.Empty;
            }

            await SecureStorage.SetAsync(Defaults.AdministratorTokenKey, authenticateResponse.Token);

            return authenticateResponse.Token;
        }

        public Task<string> GetCurrentCustomerTokenAsync()
        {
            return SecureStorage.GetAsync(Defaults.TokenKey);
        }

        public async Task<AuthenticateResponse> AuthenticateAsync(
            string email = "", 
            string password = "", 
            bool transferCartItems = false,
            bool isApplicationLoading = false)
        {
            // The caller counts as a guest when either credential is blank. For example, an email
            // with an empty password still authenticates as a guest.
            var isGuest = string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(password);

            // The stored token and customer id are read concurrently; both are needed before
            // deciding whether to reuse the session.
            var (token, customerId) = await (
                Task.Run(async () => await SecureStorage.GetAsync(Defaults.TokenKey)),
                Task.Run(async () => await SecureStorage.GetAsync(Defaults.CustomerIdKey)));

            // A missing customer id becomes 0. A stored value that is not numeric makes
            // Convert.ToInt32 throw a FormatException.
            var customerId32 = Convert.ToInt32(string.IsNullOrWhiteSpace(customerId) 
                ? "0" 
                : customerId);

            // If the user is guest and there is a token, we return the already logged guest
            if (isGuest && !string.IsNullOrWhiteSpace(token))
            {
                // Reuses the stored guest session without contacting the server. The response
                // holds only the id, the token and the stored language culture, so the currency
                // fields are left unset.
                return new AuthenticateResponse
                {
                    CustomerId = customerId32,
                    Token = token,
                    CurrentLanguageCultureName = await SecureStorage.GetAsync(Defaults.CurrentLanguageCultureNameKey)
                };
            }

            // GuestId carries the current guest's id so the server can link that guest, and its
            // cart when TransferCartItems is set, to the account being signed into.
            var authenticateRequest = new AuthenticateRequest
            {
                GuestId = customerId32,
                TransferCartItems = transferCartItems,
                IncludeCouponCodes = true,
                IsGuest = isGuest,
                Email = email,
                Password = password
            };

            var authenticationApiService
                = DependencyInjection.Resolve<IAuthenticationApiService>();

            var (authStatusCode, authenticateResponse)
                = await authenticationApiService.AuthenticateAsync(authenticateRequest);

            switch (authStatusCode)
            {
                case HttpStatusCode.BadRequest:
                {
                    // During app start-up, rejected credentials fall back to a plain guest login,
                    // so launching never fails on stale saved credentials.
                    if (isApplicationLoading)
                    {
                        // The retry request sets only IsGuest. GuestId stays at its default and no
                        // cart transfer is requested.
                        authenticateRequest = new AuthenticateRequest
                        {
                            IsGuest = true
                        };

                        (authStatusCode, authenticateResponse)
                            = await authenticationApiService.AuthenticateAsync(authenticateRequest);

                        // Marking the session as guest skips the role and profile lookups further
                        // down. The saved name and credentials are blanked so they are not retried
                        // on the next launch.
                        isGuest = true;

                        await Task.WhenAll(
                            SecureStorage.SetAsync(Defaults.FirstNameKey, string.Empty),
                            SecureStorage.SetAsync(Defaults.EmailKey, string.Empty),
                            SecureStorage.SetAsync(Defaults.SecretKey, string.Empty));
                    }
                    else
                    {
                        throw new CustomException("Datele de conectare sunt incorecte");
                    }

                    break;
                }
                case HttpStatusCode.Unauthorized:
                    // LogoutAsync clears storage and signs in a new guest. authStatusCode still
                    // holds Unauthorized afterwards, so the check below throws the generic error.
                    await LogoutAsync();
                    break;
            }

            // Any status other than OK ends here, including the fallback retry's result and codes
            // the switch does not handle.
            if (authStatusCode != HttpStatusCode.OK)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            // CurrencyKey receives the formatting string with its "0.00" placeholder removed.
            // CurrencyPositionKey is 0 when the placeholder starts the string and 1 otherwise. For
            // example, "0.00 lei" stores " lei" and 0, while "$0.00" stores "$" and 1. A format
            // without "0.00" has IndexOf -1, so it also stores 1.
            await Task
                .WhenAll(
                    new List<Task>
                    {
                        SecureStorage.SetAsync(Defaults.CustomerIdKey, authenticateResponse.CustomerId.ToString()),
                        SecureStorage.SetAsync(Defaults.TokenKey, authenticateResponse.Token),
                        SecureStorage.SetAsync(Defaults.CurrencyKey, authenticateResponse.CurrentCustomerCurrencyFormatting.Replace("0.00", string.Empty)),
                        SecureStorage.SetAsync(Defaults.CurrencyPositionKey, (authenticateResponse.CurrentCustomerCurrencyFormatting.IndexOf("0.00", StringComparison.InvariantCulture) != 0 ? 1 : 0).ToString())
                    });

            // Ties push notifications to the new customer id, for guests as well as registered
            // users.
            notificationService.SetNotificationUserId(authenticateResponse.CustomerId.ToString());

            if (isGuest)
            {
                return authenticateResponse;
            }

            // Role and profile are fetched in parallel on the thread pool and awaited together as
            // a tuple. Both calls use the token that was just stored.
            var customerRoleTask
                = Task.Run(GetCustomerRoleAsync);
            var customerInfoModelTask
                = Task.Run(GetCustomerInfoAsync);

            var (customerRole, customerInfo)
                = await (customerRoleTask, customerInfoModelTask);

            // If either lookup met a 401, it already logged out and returned an empty DTO. The
            // null role name and first name are then stored as empty strings.
            await Task.WhenAll(
                SecureStorage.SetAsync(Defaults.EmailKey, email),
                SecureStorage.SetAsync(Defaults.SecretKey, password),
                SecureStorage.SetAsync(Defaults.CustomerRoleKey, customerRole.CustomerRoleName ?? string.Empty),
                SecureStorage.SetAsync(Defaults.FirstNameKey, customerInfo.FirstName ?? string.Empty));

            return authenticateResponse;
        }

        /// <summary>
        /// Signs in through an external provider, passing the current guest id so the guest's data
        /// can be linked to the resulting account.
        /// </summary>
        public async Task<AuthenticateResponse> ExternalAuthenticateAsync(ExternalAuthenticationMethod externalAuthenticationMethod, ExternalUserModel externalUser, string accessToken)
        {
            var storedGuestId = await SecureStorage.GetAsync(Defaults.CustomerIdKey);
            // Uses the same blank-to-0 conversion as AuthenticateAsync. A non-numeric stored id
            // throws.
            var guestId = Convert.ToInt32(string.IsNullOrWhiteSpace(storedGuestId) ? "0" : storedGuestId);

            // The provider name is built from the enum value's name. For example, a member named
            // Google gives "ExternalAuth.Google".
            var externalAuthenticateRequest = new ExternalAuthenticateRequest
            {
                ExternalIdentifier = externalUser.Id,
                Email = externalUser.Email,
                ExternalDisplayIdentifier = externalUser.Name,
                AccessToken = accessToken,
                ProviderSystemName = $"ExternalAuth.{externalAuthenticationMethod}",
                GuestId = guestId,
                IncludeCouponCodes = true
            };

            var (statusCode, authenticateResponse)
                = await DependencyInjection
                    .Resolve<IAuthenticationApiService>()
                    .ExternalAuthenticateAsync(externalAuthenticateRequest);

            switch (statusCode)
            {
                // NotAcceptable and Conflict each get their own message. The Conflict message
                // includes the external email.
                case HttpStatusCode.NotAcceptable:
                    throw new CustomException("Adresa de e-mail nu este completată");
                case HttpStatusCode.Conflict:
                    throw new CustomException($"Există deja un cont cu adresa de e-mail {externalUser.Email}. Conectați-vă la acesta pentru asocierea cu Facebook, Google sau Apple");
            }

            if (statusCode != HttpStatusCode.OK)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            // The stored email comes from the server's response, while the first name comes from
            // the provider's user data. The provider access token is stored so LogoutAsync can
            // blank it later.
            await Task
                .WhenAll(
                    new List<Task>
                    {
                        SecureStorage.SetAsync(Defaults.CustomerIdKey, authenticateResponse.CustomerId.ToString()),
                        SecureStorage.SetAsync(Defaults.TokenKey, authenticateResponse.Token),
                        SecureStorage.SetAsync(Defaults.ExternalAccessTokenKey, accessToken),
                        SecureStorage.SetAsync(Defaults.EmailKey, authenticateResponse.Email),
                        SecureStorage.SetAsync(Defaults.FirstNameKey, externalUser.FirstName ?? string.Empty)
                    });

            // The role is fetched only after the token is stored, so the call runs as the new
            // customer. A 401 here logs out and stores an empty role name.
            var customerRole = await GetCustomerRoleAsync();
            await SecureStorage.SetAsync(Defaults.CustomerRoleKey, customerRole.CustomerRoleName ?? string.Empty);

            return authenticateResponse;
        }

        public async Task LogoutAsync()
        {
            // Signs out of both social providers on every logout, whichever one was used to sign
            // in.
            CrossFacebookClient.Current.Logout();
            CrossGoogleClient.Current.Logout();

            // Keys are overwritten with empty strings rather than removed, and the session-reading
            // code treats blank values as absent. The administrator token, currency and language
            // keys are not touched.
            await Task.WhenAll(
                SecureStorage.SetAsync(Defaults.CustomerIdKey, string.Empty),
                SecureStorage.SetAsync(Defaults.TokenKey, string.Empty),
                SecureStorage.SetAsync(Defaults.ExternalAccessTokenKey, string.Empty),
                SecureStorage.SetAsync(Defaults.EmailKey, string.Empty),
                SecureStorage.SetAsync(Defaults.SecretKey, string.Empty),
                SecureStorage.SetAsync(Defaults.FirstNameKey, string.Empty),
                SecureStorage.SetAsync(Defaults.CustomerRoleKey, string.Empty));

            // The token was just blanked, so this call cannot reuse a session and requests a new
            // guest login from the server.
            await AuthenticateAsync();
        }

        public async Task RegisterAsync(string email, string password)
        {
            var customerApiService = DependencyInjection.Resolve<ICustomerApiService>();

            // The server supplies the registration model template. Only its email and password are
            // filled in here.
            var registerModel = (await customerApiService.GetRegisterModelAsync()).response;

            // A null model, returned for instance when the fetch fails, is reported as a generic
            // error.
            if (registerModel == default)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            // The email is trimmed for the request, but the untrimmed value is what gets saved to
            // storage below.
            registerModel.Email = email.Trim();
            registerModel.Password = password;

            // Consent is ticked for the first GDPR consent only. An Id of 3 yields the key
            // "consent3", and an empty consent list yields "consent".
            var registerRequest = new RegisterRequest
            {
                Model = registerModel,
                Form = new Dictionary<string, string>
                {
                    [$"consent{registerModel.GdprConsents.FirstOrDefault()?.Id}"] = "on"
                }
            };

            var registerStatusCode
                = (await customerApiService.RegisterAsync(registerRequest)).code;

            switch (registerStatusCode)
            {
                case HttpStatusCode.BadRequest:
                    // BadRequest is the only status mapped to the email-already-in-use message.
                    throw new CustomException("Adresa de e-mail introdusă există deja în uz");
                case HttpStatusCode.OK:
                // A redirect (Found) also counts as success. Either way the credentials are saved,
                // but no login is performed and no token is stored.
                case HttpStatusCode.Found:
                    await Task
                        .WhenAll(
                            new List<Task>
                            {
                                SecureStorage.SetAsync(Defaults.EmailKey, email),
                                SecureStorage.SetAsync(Defaults.SecretKey, password)
                            });

                    break;
                default:
                    throw new CustomException(Defaults.GenericErrorMessage);
            }
        }

        public async Task SendPasswordRecoveryEmailAsync(string email)
        {
            var customerApiService = DependencyInjection.Resolve<ICustomerApiService>();

            var passwordRecoveryDto = new PasswordRecoveryDto
            {
                Email = email
            };

            var statusCode
                = (await customerApiService.SendPasswordRecoveryEmailAsync(passwordRecoveryDto)).code;

            switch (statusCode)
            {
                // NotFound gets its own message; any status other than OK or NotFound becomes the
                // generic error.
                case HttpStatusCode.NotFound:
                    throw new CustomException("Adresa de e-mail nu a fost găsită");
                case HttpStatusCode.OK:
                    break;
                default:
                    throw new CustomException(Defaults.GenericErrorMessage);
            }
        }

        /// <summary>
        /// Checks a reset link's token, email and customer guid with the server before a new
        /// password is asked for. It returns normally only on OK.
        /// </summary>
        public async Task ValidateResetPasswordLinkDataAsync(string resetPasswordToken, string email, Guid customerGuid)
        {
            var customerApiService = DependencyInjection.Resolve<ICustomerApiService>();

            var validateResetPasswordStatusCode
                = (await customerApiService.GetPasswordRecoveryConfirmModelAsync(resetPasswordToken, email, customerGuid)).code;

            switch (validateResetPasswordStatusCode)
            {
                // BadRequest, NotAcceptable and Gone each map to their own fixed message.
                case HttpStatusCode.BadRequest:
                    throw new CustomException("Link-ul de resetare a parolei nu este valid");
                case HttpStatusCode.NotAcceptable:
                    throw new CustomException("Parola a fost deja resetată");
                case HttpStatusCode.Gone:
                    throw new CustomException("Link-ul de resetare a parolei a expirat");
                case HttpStatusCode.OK:
                    break;
                default:
                    throw new CustomException(Defaults.GenericErrorMessage);
            }
        }

        /// <summary>
        /// Sends the new password together with the same link data that
        /// ValidateResetPasswordLinkDataAsync checks.
        /// </summary>
        public async Task ResetPasswordAsync(string resetPasswordToken,
            string email, Guid customerGuid, ResetPasswordDto resetPasswordRequest)
        {
            var customerApiService = DependencyInjection.Resolve<ICustomerApiService>();

            var resetPasswordStatusCode
                = (await customerApiService
                        .PasswordRecoveryConfirmAsync(resetPasswordToken, email, customerGuid, resetPasswordRequest)
                    ).code;

            switch (resetPasswordStatusCode)
            {
                case HttpStatusCode.BadRequest:
                    throw new CustomException("Link-ul de resetare a parolei nu este valid");
                // Conflict means the server rejected the new password as matching an earlier one.
                case HttpStatusCode.Conflict:
                    throw new CustomException("Parola nouă coincide cu una din parolele vechi ale dumneavoastră");
                case HttpStatusCode.Gone:
                    throw new CustomException("Link-ul de resetare a parolei a expirat");
                case HttpStatusCode.OK:
                    break;
                default:
                    throw new CustomException(Defaults.GenericErrorMessage);
            }
        }
        
        public async Task<CustomerDto> GetCustomerByGuidAsync(Guid guid)
        {
            var (statusCode, customerDto)
                = await DependencyInjection
                    .Resolve<ICustomerApiService>()
                    .GetCustomerByGuidAsync(guid);

            switch (statusCode)
            {
                // A 401 logs out and returns an empty CustomerDto instead of throwing. Callers
                // cannot tell this result from a customer with no data.
                case HttpStatusCode.Unauthorized:
                    await LogoutAsync();
                    return new CustomerDto();
                case HttpStatusCode.OK:
                    break;
                default:
                    throw new CustomException(Defaults.GenericErrorMessage);
            }

            return customerDto;
        }

        public async Task<CustomerInfoModelDto> GetCustomerInfoAsync()
        {
            var (statusCode, customer)
                = await DependencyInjection
                    .Resolve<ICustomerApiService>()
                    .GetCustomerInfoAsync();

            switch (statusCode)
            {
                // Follows the same pattern as above. AuthenticateAsync relies on this blank
                // object's null FirstName when an expired session hits the lookup.
                case HttpStatusCode.Unauthorized:
                    await LogoutAsync();
                    return new CustomerInfoModelDto();
                case HttpStatusCode.OK:
                    break;
                default:
                    throw new CustomException(Defaults.GenericErrorMessage);
            }

            return customer;
        }

        /// <summary>
        /// Used only by the two sign-in methods to store the customer's role name after
        /// authentication.
        /// </summary>
        private async Task<CustomerRoleDto> GetCustomerRoleAsync()
        {
            var (statusCode, customer)
                = await DependencyInjection
                .Resolve<ICustomerApiService>()
                .GetCustomerRoleAsync();

            switch (statusCode)
            {
                case HttpStatusCode.Unauthorized:
                    await LogoutAsync();
                    return new CustomerRoleDto();
                case HttpStatusCode.OK:
                    break;
                default:
                    throw new CustomException(Defaults.GenericErrorMessage);
            }

            return customer;
        }

        public async Task<CustomerInfoModelDto> UpdateCustomerInfoAsync(CustomerInfoModelDto customerInfo)
        {
            var customerApiService = DependencyInjection.Resolve<ICustomerApiService>();

            // The form always sends "consent1" as "true", whatever consents the customer model
            // holds.
            var customerUpdated
                = new BaseModelDtoRequest<CustomerInfoModelDto>
                    { Model = customerInfo, Form = new Dictionary<string, string> { ["consent1"] = "true" } };

            var (statusCode, response)
                = await customerApiService
                    .UpdateCustomerInfoAsync(customerUpdated);

            switch (statusCode)
            {
                case HttpStatusCode.Unauthorized:
                    await LogoutAsync();
                    return new CustomerInfoModelDto();
                case HttpStatusCode.OK:
                    // An OK status without a model in the body is still treated as a failure.
                    if (response?.Model == default)
                    {
                        throw new CustomException(Defaults.GenericErrorMessage);
                    }
                    break;
                default:
                    throw new CustomException(Defaults.GenericErrorMessage);
            }

            // Returns the model echoed back by the server, not the object that was passed in.
            return response.Model;
        }

        public async Task ChangePasswordAsync(ChangePasswordModelDto changePasswordRequest)
        {
            var (statusCode, _)
                = await DependencyInjection
                    .Resolve<ICustomerApiService>()
                    .ChangePasswordAsync(changePasswordRequest);

            switch (statusCode)
            {
                case HttpStatusCode.Unauthorized:
                    // After a 401 the method logs out and returns normally, so callers see no
                    // error for the rejected change.
                    await LogoutAsync();
                    return;
                // BadRequest is read as a wrong current password; Conflict means the new password
                // repeats an old one.
                case HttpStatusCode.BadRequest:
                    throw new CustomException("Parola curentă este greșită");
                case HttpStatusCode.Conflict:
                    throw new CustomException("Parola nouă coincide cu una din parolele vechi ale dumneavoastră");
                case HttpStatusCode.OK:
                    break;
                default:
                    throw new CustomException(Defaults.GenericErrorMessage);
            }
        }

        public async Task DownloadGdprCustomerInfoAsync()
        {
            // The bearer token is the stored customer token. If none is stored, the header carries
            // just "Bearer ".
            var requestHeaders = new Dictionary<string, string>
            {
                ["Authorization"] = $"Bearer {await GetCurrentCustomerTokenAsync()}"
            };

            // The export endpoint is resolved relative to the base API URL. The download itself,
            // and where the file is saved, is left to the local storage service.
            await localStorageService.DownloadFileAsync(
                new Uri(new Uri(ApiDefaults.BaseApiUrl), ApiDefaults.GdprToolsExportEndpoint).ToString(),
                Defaults.GdprCustomerInfoFileName, requestHeaders);
        }

        /// <summary>
        /// Asks the server to delete the account through its GDPR tools. Local session keys are
        /// left as they are; only a 401 leads to LogoutAsync.
        /// </summary>
        public async Task DeleteAccountAsync()
        {
            var (statusCode, _)
                = await DependencyInjection
                    .Resolve<ICustomerApiService>()
                    .GdprToolsDeleteAsync();

            switch (statusCode)
            {
                case HttpStatusCode.Unauthorized:
                    await LogoutAsync();
                    return;
                case HttpStatusCode.OK:
                    break;
                default:
                    throw new CustomException(Defaults.GenericErrorMessage);
            }
        }
    }
}
