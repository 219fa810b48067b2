/*
 * Exposes customer operations of a remote REST API as async methods: password recovery,
 * registration, profile info, addresses, password change, GDPR deletion, warranties, cards, reward
 * points and role lookup. Each method hands an endpoint from ApiDefaults, a RestSharp HTTP method,
 * an optional body and optional query parameters to the inherited RequestAsync. Each method
 * returns a tuple of status code and deserialized body. Every exception is swallowed and turned
 * into ApiDefaults.ClientExceptionStatusCode with a null body, so callers must branch on the code
 * rather than catch. The account service is the only state held here; GetCustomerByGuidAsync uses
 * it to refresh the administrator token before a single retry.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Customer;
using DalvoZo.Core.ApiClient.Dtos.Orders;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;

namespace DalvoZo.Core.ApiClient.Services.Customer
{
    /// <summary>
    /// Stateless apart from the account service reference, so one instance can serve many calls;
    /// all HTTP work happens in the base class.
    /// </summary>
    public sealed class CustomerApiService : BaseApiService, ICustomerApiService
    {
        /// <summary>
        /// Kept in addition to the copy given to the base class so GetCustomerByGuidAsync can force
        /// a token refresh between its two attempts.
        /// </summary>
        private readonly IAccountApiService accountApiService;

        /// <summary>
        /// The same account service instance goes to the base constructor and to the field, so the
        /// token refreshed here is the one the base request pipeline depends on.
        /// </summary>
        public CustomerApiService(IAccountApiService accountApiService)
            : base(accountApiService)
        {
            this.accountApiService = accountApiService;
        }

        /// <summary>
        /// Send password recovery email
        /// </summary>
        /// <param name="passwordRecoveryRequest">Password Recovery Request Dto</param>
        public async Task<(HttpStatusCode code, object response)> SendPasswordRecoveryEmailAsync(PasswordRecoveryDto passwordRecoveryRequest)
        {
            // Wrapping the await inside try means asynchronous failures in RequestAsync, not just
            // synchronous ones, reach the catch below.
            try
            {
                return await RequestAsync<object>(ApiDefaults.PasswordRecoverySendEndpoint, Method.Post, passwordRecoveryRequest, null);
            }
            catch
            {
                // The bare catch maps any failure (network, serialization, null arguments) to a
                // client-side status code instead of throwing, so a null response alone does not
                // tell the caller whether the server answered.
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get password recovery confirm dto
        /// </summary>
        /// <param name="passwordRecoveryToken">Password Recovery Redirected Token</param>
        /// <param name="email">Customer Email</param>
        /// <param name="customerGuid">Customer Guid</param>
        public async Task<(HttpStatusCode code, object response)> GetPasswordRecoveryConfirmModelAsync(string passwordRecoveryToken, string email, Guid customerGuid)
        {
            try
            {
                // A GET with no body; the three recovery values travel only in the query string.
                // Guid.ToString() uses the default hyphenated 36-character form.
                return await RequestAsync<object>(ApiDefaults.PasswordRecoveryConfirmEndpoint, Method.Get, null, new List<QueryParameter>
                {
                    new QueryParameter("token", passwordRecoveryToken),
                    new QueryParameter("email", email),
                    new QueryParameter("customerGuid", customerGuid.ToString())
                });
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Confirm password recovery with the new password data
        /// </summary>
        /// <param name="resetPasswordRequest">Data of new password for reset</param>
        /// <param name="passwordRecoveryToken">Password Recovery Redirected Token</param>
        /// <param name="email">Customer Email</param>
        /// <param name="customerGuid">Customer Guid</param>
        public async Task<(HttpStatusCode code, object response)> PasswordRecoveryConfirmAsync(string passwordRecoveryToken, string email, Guid customerGuid, ResetPasswordDto resetPasswordRequest)
        {
            try
            {
                // Posts the new password data as the body while repeating the same token, email
                // and customerGuid query parameters used by the GET above, so both calls address
                // the same recovery link.
                return await RequestAsync<object>(ApiDefaults.PasswordRecoveryConfirmPostEndpoint, Method.Post, resetPasswordRequest,
                    new List<QueryParameter>
                    {
                        new QueryParameter("token", passwordRecoveryToken),
                        new QueryParameter("email", email),
                        new QueryParameter("customerGuid", customerGuid.ToString())
                    });
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Gets the Register Model Dto from Prepare Register Model.
        /// </summary>
        public async Task<(HttpStatusCode code, RegisterModelDto response)> GetRegisterModelAsync()
        {
            try
            {
                // Uses the short RequestAsync overload, so no body or query parameters are sent.
                return await RequestAsync<RegisterModelDto>(ApiDefaults.PrepareRegisterModelEndpoint, Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Register
        /// </summary>
        public async Task<(HttpStatusCode code, object response)> RegisterAsync(RegisterRequest registerRequest)
        {
            try
            {
                return await RequestAsync<object>(ApiDefaults.RegisterEndpoint, Method.Post, registerRequest);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get Customer by guid
        /// </summary>
        /// <param name="guid">Customer Guid</param>
        public async Task<(HttpStatusCode code, CustomerDto response)> GetCustomerByGuidAsync(Guid guid)
        {
            try
            {
                // Passes two nulls and true for further RequestAsync parameters; the retry below
                // repeats exactly the same arguments so both attempts build the same request.
                var result = await RequestAsync<CustomerDto>(ApiDefaults.GetCustomerByGuidEndpoint, Method.Get, null, new List<QueryParameter>
                {
                    new QueryParameter("guid", guid.ToString())
                }, null, null, true);

                // Only 200 OK short-circuits. Any other code triggers one token refresh and one
                // retry; for example a first 401 or 404 both lead to the second request.
                if (result.HttpStatusCode == HttpStatusCode.OK)
                    return result;

                // The result of the refresh is ignored; if the refresh throws, the catch below
                // returns the client exception code and no second request is sent.
                await accountApiService.GetAdministratorTokenAsync(true);

                // Whatever the second attempt returns, success or failure, is passed straight
                // back; there is no further retry.
                return await RequestAsync<CustomerDto>(ApiDefaults.GetCustomerByGuidEndpoint, Method.Get, null, new List<QueryParameter>
                    {
                        new QueryParameter("guid", guid.ToString())
                    }, null, null, true);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get customer info data
        /// </summary>
        public async Task<(HttpStatusCode code, CustomerInfoModelDto response)> GetCustomerInfoAsync()
        {
            try
            {
                // A GET on the same endpoint that UpdateCustomerInfoAsync posts to; only the HTTP
                // method tells the two apart.
                return await RequestAsync<CustomerInfoModelDto>(ApiDefaults.CustomerInfoEndpoint, Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Update customer info data
        /// </summary>
        /// <param name="updateCustomerInfoRequest">Customer Info Data To Update</param>
        public async Task<(HttpStatusCode code, InfoResponse response)> UpdateCustomerInfoAsync(BaseModelDtoRequest<CustomerInfoModelDto> updateCustomerInfoRequest)
        {
            try
            {
                // The request wraps the info model in BaseModelDtoRequest, and the reply is read
                // as InfoResponse rather than the model type sent.
                return await RequestAsync<InfoResponse>(ApiDefaults.CustomerInfoEndpoint, Method.Post, updateCustomerInfoRequest);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get customer addresses
        /// </summary>
        public async Task<(HttpStatusCode code, CustomerAddressListModelDto response)> GetCustomerAddressesAsync()
        {
            try
            {
                // Plain GET with no parameters; the server is expected to identify the customer
                // from the request credentials built by the base class.
                return await RequestAsync<CustomerAddressListModelDto>(ApiDefaults.GetCustomerAddressesEndpoint, Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Delete customer address
        /// </summary>
        /// <param name="addressId">The Id of Address</param>
        public async Task<(HttpStatusCode code, CustomerAddressListModelDto response)> DeleteCustomerAddressAsync(int addressId)
        {
            try
            {
                // string.Format puts the address id into the endpoint template, so the id is part
                // of the path; the reply is read as the address list model.
                return await RequestAsync<CustomerAddressListModelDto>(string.Format(ApiDefaults.DeleteCustomerAddressEndpoint, addressId), Method.Delete);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get or bind customer new address model.
        /// </summary>
        /// <returns>CustomerAddressEditModelDto</returns>
        public async Task<(HttpStatusCode code, CustomerAddressEditModelDto response)> GetCustomerNewAddressModelAsync()
        {
            try
            {
                // Fetches a blank edit model for a new address, to be filled in and sent through
                // AddCustomerAddressAsync.
                return await RequestAsync<CustomerAddressEditModelDto>(ApiDefaults.GetCustomerNewAddressEndpoint, Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get or bind customer edit address model.
        /// </summary>
        /// <returns>CustomerAddressEditModelDto</returns>
        public async Task<(HttpStatusCode code, CustomerAddressEditModelDto response)> GetCustomerAddressEditAsync(int addressId)
        {
            try
            {
                // Same path-templating as the delete call, but with GET and the edit model as the
                // response type.
                return await RequestAsync<CustomerAddressEditModelDto>(string.Format(ApiDefaults.GetCustomerEditAddressEndpoint, addressId), Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Change password
        /// </summary>
        /// <param name="changePasswordRequest">Request Data For Change Password</param>
        public async Task<(HttpStatusCode code, ChangePasswordModelDto response)> ChangePasswordAsync(ChangePasswordModelDto changePasswordRequest)
        {
            try
            {
                // The same DTO type is used both as the posted body and as the deserialized reply.
                return await RequestAsync<ChangePasswordModelDto>(ApiDefaults.ChangePasswordEndpoint, Method.Post, changePasswordRequest);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Gdpr tools delete.
        /// </summary>
        /// <returns>String Response From Api</returns>
        public async Task<(HttpStatusCode code, string response)> GdprToolsDeleteAsync()
        {
            try
            {
                // When the endpoint constant is null, an empty string is passed instead, so
                // RequestAsync never receives a null resource path here.
                return await RequestAsync<string>(ApiDefaults.GdprToolsDeleteEndpoint ?? "", Method.Delete);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Generate a new address and add it to Customer's list of address
        /// </summary>
        /// <param name="request">The request data of new address to add</param>
        public async Task<(HttpStatusCode code, AddressAddResponse response)> AddCustomerAddressAsync(BaseModelDtoRequest<CustomerAddressEditModelDto> request)
        {
            try
            {
                // Posted to a fixed endpoint with no id, unlike the update below, which carries
                // the id in the path and uses PUT.
                return await RequestAsync<AddressAddResponse>(ApiDefaults.AddCustomerNewAddressEndpoint, Method.Post, request);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Generate a customer address edit data and update it to Customer's list of address
        /// </summary>
        /// <param name="request">The request data of address to edit</param>
        /// <param name="addressId">The Id of address to edit</param>
        public async Task<(HttpStatusCode code, AddressAddResponse response)> UpdateCustomerAddressAsync(BaseModelDtoRequest<CustomerAddressEditModelDto> request, int addressId)
        {
            try
            {
                // The id goes into the path template and the edited model is sent as the PUT body;
                // both calls read the reply as AddressAddResponse.
                return await RequestAsync<AddressAddResponse>(string.Format(ApiDefaults.PutCustomerEditAddressEndpoint, addressId), Method.Put, request);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get customer warranties
        /// </summary>
        /// <param name="availability">The Availability of Warranties</param>
        public async Task<(HttpStatusCode code, CustomerWarrantiesModelDto response)> GetCustomerWarrantiesAsync(bool? availability)
        {
            try
            {
                // The nullable flag is formatted into the path: true gives "True", false gives
                // "False", and null gives an empty string, because string.Format writes null
                // arguments as empty.
                return await RequestAsync<CustomerWarrantiesModelDto>(string.Format(ApiDefaults.CustomerWarrantiesEndpoint, availability), Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get customer cards
        /// </summary>
        public async Task<(HttpStatusCode code, CardsModelDto response)> GetCustomerCardsAsync()
        {
            try
            {
                // Plain GET with no parameters, read as CardsModelDto.
                return await RequestAsync<CardsModelDto>(ApiDefaults.GetCustomerCardsEndpoint, Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Delete customer card
        /// </summary>
        /// <param name="cardId">The Id of Card to delete</param>
        public async Task<(HttpStatusCode code, CardModelDto response)> DeleteCardAsync(int cardId)
        {
            try
            {
                // Unlike address deletion, the card id is sent as a query parameter named cardId,
                // not inserted into the path; a DELETE with no body.
                return await RequestAsync<CardModelDto>(ApiDefaults.DeleteCardEndpoint, Method.Delete, null, new List<QueryParameter>
                {
                    new QueryParameter("cardId", cardId.ToString())
                });
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get customer reward points.
        /// </summary>
        /// <returns>CustomerRewardPointsModelDto</returns>
        public async Task<(HttpStatusCode code, CustomerRewardPointsModelDto response)> GetCustomerRewardPointsAsync(int pageIndex = 1)
        {
            try
            {
                // The method's pageIndex goes out under the query name pageNumber; calling with no
                // argument sends pageNumber=1. An array is passed here where other methods pass a
                // List.
                return await RequestAsync<CustomerRewardPointsModelDto>(ApiDefaults.CustomerRewardPointsEndpoint, Method.Get, null, new[] { new QueryParameter("pageNumber", pageIndex.ToString()) });
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get customer Role.
        /// </summary>
        /// <returns>CustomerRoleDto Data</returns>
        public async Task<(HttpStatusCode code, CustomerRoleDto response)> GetCustomerRoleAsync()
        {
            try
            {
                // Plain GET with no parameters; failures follow the same client-exception mapping
                // as every other method.
                return await RequestAsync<CustomerRoleDto>(ApiDefaults.GetCustomerRoleEndpoint, Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
