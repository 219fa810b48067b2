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
    public sealed class CustomerApiService : BaseApiService, ICustomerApiService
    {
        private readonly IAccountApiService accountApiService;

        public CustomerApiService(IAccountApiService accountApiService)
            : base(accountApiService)
        {
            this.accountApiService = accountApiService;
        }

        /// <summary>
        /// Send password recovery email
        /// </summary>
        /// <param name="passwordRecoveryRequest">Password Recovery Request Dto</param>
        public async Task<(HttpStatusCode StatusCode, object Response)> SendPasswordRecoveryEmailAsync(PasswordRecoveryDto passwordRecoveryRequest)
        {
            try
            {
                return await RequestAsync<object>(ApiDefaults.PasswordRecoverySendEndpoint, Method.POST, passwordRecoveryRequest, null);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get password recovery confirm dto
        /// </summary>
        /// <param name="passwordRecoveryToken">Password Recovery Redirected Token</param>
        /// <param name="email">Customer Email</param>
        /// <param name="customerGuid">Customer Guid</param>
        public async Task<(HttpStatusCode StatusCode, object Response)> GetPasswordRecoveryConfirmModelAsync(string passwordRecoveryToken, string email, Guid customerGuid)
        {
            try
            {
                return await RequestAsync<object>(ApiDefaults.PasswordRecoveryConfirmEndpoint, Method.POST, null, new List<QueryParameter>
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
        public async Task<(HttpStatusCode StatusCode, object Response)> PasswordRecoveryConfirmAsync(string passwordRecoveryToken, string email, Guid customerGuid, ResetPasswordDto resetPasswordRequest)
        {
            try
            {
                return await RequestAsync<object>(ApiDefaults.PasswordRecoveryConfirmPostEndpoint, Method.POST, resetPasswordRequest,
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
        public async Task<(HttpStatusCode StatusCode, RegisterModelDto Response)> GetRegisterModelAsync()
        {
            try
            {
                return await RequestAsync<RegisterModelDto>(ApiDefaults.PrepareRegisterModelEndpoint, Method.GET);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Register
        /// </summary>
        public async Task<(HttpStatusCode StatusCode, object Response)> RegisterAsync(RegisterRequest registerRequest)
        {
            try
            {
                return await RequestAsync<object>(ApiDefaults.RegisterEndpoint, Method.POST, registerRequest);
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
        public async Task<(HttpStatusCode StatusCode, CustomerDto Response)> GetCustomerByGuidAsync(Guid guid)
        {
            try
            {
                var result = await RequestAsync<CustomerDto>(ApiDefaults.GetCustomerByGuidEndpoint, Method.GET, null, new List<QueryParameter>
                {
                    new QueryParameter("guid", guid.ToString())
                }, null, null, true);

                if (result.StatusCode == HttpStatusCode.OK)
                    return result;

                await accountApiService.GetAdministratorTokenAsync(true);

                return await RequestAsync<CustomerDto>(ApiDefaults.GetCustomerByGuidEndpoint, Method.GET, null, new List<QueryParameter>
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
        public async Task<(HttpStatusCode StatusCode, CustomerInfoModelDto Response)> GetCustomerInfoAsync()
        {
            try
            {
                return await RequestAsync<CustomerInfoModelDto>(ApiDefaults.CustomerInfoEndpoint, Method.GET);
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
        public async Task<(HttpStatusCode StatusCode, InfoResponse Response)> UpdateCustomerInfoAsync(BaseModelDtoRequest<CustomerInfoModelDto> updateCustomerInfoRequest)
        {
            try
            {
                return await RequestAsync<InfoResponse>(ApiDefaults.CustomerInfoEndpoint, Method.POST, updateCustomerInfoRequest);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get customer addresses
        /// </summary>
        public async Task<(HttpStatusCode StatusCode, CustomerAddressListModelDto Response)> GetCustomerAddressesAsync()
        {
            try
            {
                return await RequestAsync<CustomerAddressListModelDto>(ApiDefaults.GetCustomerAddressesEndpoint, Method.GET);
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
        public async Task<(HttpStatusCode StatusCode, CustomerAddressListModelDto Response)> DeleteCustomerAddressAsync(int addressId)
        {
            try
            {
                return await RequestAsync<CustomerAddressListModelDto>(string.Format(ApiDefaults.DeleteCustomerAddressEndpoint, addressId), Method.DELETE);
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
        public async Task<(HttpStatusCode StatusCode, CustomerAddressEditModelDto Response)> GetCustomerNewAddressModelAsync()
        {
            try
            {
                return await RequestAsync<CustomerAddressEditModelDto>(ApiDefaults.GetCustomerNewAddressEndpoint, Method.GET);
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
        public async Task<(HttpStatusCode StatusCode, CustomerAddressEditModelDto Response)> GetCustomerAddressEditAsync(int addressId)
        {
            try
            {
                return await RequestAsync<CustomerAddressEditModelDto>(string.Format(ApiDefaults.GetCustomerEditAddressEndpoint, addressId), Method.GET);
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
        public async Task<(HttpStatusCode StatusCode, ChangePasswordModelDto Response)> ChangePasswordAsync(ChangePasswordModelDto changePasswordRequest)
        {
            try
            {
                return await RequestAsync<ChangePasswordModelDto>(ApiDefaults.ChangePasswordEndpoint, Method.POST, changePasswordRequest);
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
        public async Task<(HttpStatusCode StatusCode, string Response)> GdprToolsDeleteAsync()
        {
            try
            {
                return await RequestAsync<string>(ApiDefaults.GdprToolsDeleteEndpoint ?? "", Method.DELETE);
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
        public async Task<(HttpStatusCode StatusCode, AddressAddResponse Response)> AddCustomerAddressAsync(BaseModelDtoRequest<CustomerAddressEditModelDto> request)
        {
            try
            {
                return await RequestAsync<AddressAddResponse>(ApiDefaults.AddCustomerNewAddressEndpoint, Method.POST, request);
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
        public async Task<(HttpStatusCode StatusCode, AddressAddResponse Response)> UpdateCustomerAddressAsync(BaseModelDtoRequest<CustomerAddressEditModelDto> request, int addressId)
        {
            try
            {
                return await RequestAsync<AddressAddResponse>(string.Format(ApiDefaults.PutCustomerEditAddressEndpoint, addressId), Method.PUT, request);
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
        public async Task<(HttpStatusCode StatusCode, CustomerWarrantiesModelDto Response)> GetCustomerWarrantiesAsync(bool? availability)
        {
            try
            {
                return await RequestAsync<CustomerWarrantiesModelDto>(string.Format(ApiDefaults.CustomerWarrantiesEndpoint, availability), Method.GET);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <summary>
        /// Get customer cards
        /// </summary>
        public async Task<(HttpStatusCode StatusCode, CardsModelDto Response)> GetCustomerCardsAsync()
        {
            try
            {
                return await RequestAsync<CardsModelDto>(ApiDefaults.GetCustomerCardsEndpoint, Method.GET);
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
        public async Task<(HttpStatusCode StatusCode, CardModelDto Response)> DeleteCardAsync(int cardId)
        {
            try
            {
                return await RequestAsync<CardModelDto>(ApiDefaults.DeleteCardEndpoint, Method.DELETE, null, new List<QueryParameter>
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
        public async Task<(HttpStatusCode StatusCode, CustomerRewardPointsModelDto Response)> GetCustomerRewardPointsAsync(int pageIndex = 1)
        {
            try
            {
                return await RequestAsync<CustomerRewardPointsModelDto>(ApiDefaults.CustomerRewardPointsEndpoint, Method.GET, null, new[] { new QueryParameter("pageNumber", pageIndex.ToString()) });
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
        public async Task<(HttpStatusCode StatusCode, CustomerRoleDto Response)> GetCustomerRoleAsync()
        {
            try
            {
                return await RequestAsync<CustomerRoleDto>(ApiDefaults.GetCustomerRoleEndpoint, Method.GET);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
