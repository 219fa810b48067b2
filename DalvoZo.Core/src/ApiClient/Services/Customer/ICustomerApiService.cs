/*
 * Declares customer account calls: password recovery, registration, profile info, addresses,
 * password change, GDPR deletion, warranties, saved cards, reward points and role. Each returns
 * the HTTP status paired with a body, four of them an untyped object.
 */
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Customer;
using DalvoZo.Core.ApiClient.Dtos.Orders;
using System;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Customer
{
    public interface ICustomerApiService
    {
        Task<(HttpStatusCode code, object response)> SendPasswordRecoveryEmailAsync(
            PasswordRecoveryDto passwordRecoveryRequest);

        /// <summary>
        /// The confirm-model read and the confirm call both need the recovery token, email and
        /// customer GUID together; the confirm call adds the new-password DTO.
        /// </summary>
        Task<(HttpStatusCode code, object response)> GetPasswordRecoveryConfirmModelAsync(string passwordRecoveryToken,
            string email, Guid customerGuid);

        Task<(HttpStatusCode code, object response)> PasswordRecoveryConfirmAsync(string passwordRecoveryToken,
            string email,
            Guid customerGuid,
            ResetPasswordDto resetPasswordRequest);

        /// <summary>
        /// Registration pairs a model read with a separate submit that takes a RegisterRequest.
        /// </summary>
        Task<(HttpStatusCode code, RegisterModelDto response)> GetRegisterModelAsync();

        Task<(HttpStatusCode code, object response)> RegisterAsync(RegisterRequest registerRequest);

        Task<(HttpStatusCode code, CustomerDto response)> GetCustomerByGuidAsync(Guid guid);

        Task<(HttpStatusCode code, CustomerInfoModelDto response)> GetCustomerInfoAsync();

        /// <summary>
        /// Updates wrap the model in BaseModelDtoRequest, as the address add and update calls below
        /// also do.
        /// </summary>
        Task<(HttpStatusCode code, InfoResponse response)> UpdateCustomerInfoAsync(
            BaseModelDtoRequest<CustomerInfoModelDto> updateCustomerInfoRequest);

        Task<(HttpStatusCode code, CustomerAddressListModelDto response)> GetCustomerAddressesAsync();

        /// <summary>
        /// Deleting an address returns the address list model rather than the removed address.
        /// </summary>
        Task<(HttpStatusCode code, CustomerAddressListModelDto response)> DeleteCustomerAddressAsync(int addressId);

        Task<(HttpStatusCode code, CustomerAddressEditModelDto response)> GetCustomerNewAddressModelAsync();

        Task<(HttpStatusCode code, CustomerAddressEditModelDto response)> GetCustomerAddressEditAsync(int addressId);

        Task<(HttpStatusCode code, ChangePasswordModelDto response)> ChangePasswordAsync(
            ChangePasswordModelDto changePasswordRequest);

        Task<(HttpStatusCode code, string response)> GdprToolsDeleteAsync();

        Task<(HttpStatusCode code, AddressAddResponse response)> AddCustomerAddressAsync(
            BaseModelDtoRequest<CustomerAddressEditModelDto> request);

        /// <summary>
        /// The address id is passed separately from the wrapped edit model.
        /// </summary>
        Task<(HttpStatusCode code, AddressAddResponse response)> UpdateCustomerAddressAsync(
            BaseModelDtoRequest<CustomerAddressEditModelDto> request, int addressId);

        /// <summary>
        /// Availability is nullable, so null is a third value besides true and false.
        /// </summary>
        Task<(HttpStatusCode code, CustomerWarrantiesModelDto response)> GetCustomerWarrantiesAsync(
            bool? availability);

        Task<(HttpStatusCode code, CardsModelDto response)> GetCustomerCardsAsync();

        Task<(HttpStatusCode code, CardModelDto response)> DeleteCardAsync(int cardId);

        /// <summary>
        /// Reward points are paged, with pageIndex defaulting to 1.
        /// </summary>
        Task<(HttpStatusCode code, CustomerRewardPointsModelDto response)> GetCustomerRewardPointsAsync(
            int pageIndex = 1);

        Task<(HttpStatusCode code, CustomerRoleDto response)> GetCustomerRoleAsync();
    }
}
