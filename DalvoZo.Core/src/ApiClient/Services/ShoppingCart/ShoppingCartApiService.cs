/*
 * Wraps the shopping-cart calls of the remote API. Each method builds an endpoint, an HTTP method,
 * an optional body and optional query parameters, hands them to the inherited RequestAsync, and
 * returns the status code with the DTO as a tuple. Each method also wraps the request in a bare
 * catch, so any exception raised while formatting or awaiting the request comes back as
 * ApiDefaults.ClientExceptionStatusCode with a default DTO instead of propagating. Callers must
 * therefore check the status code before trusting the DTO.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;

namespace DalvoZo.Core.ApiClient.Services.ShoppingCart
{
    public sealed class ShoppingCartApiService : BaseApiService, IShoppingCartApiService
    {
        /// <summary>
        /// The class keeps no state of its own; the account service goes straight to
        /// BaseApiService.
        /// </summary>
        public ShoppingCartApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        public async Task<(HttpStatusCode, AddProductToCartResponse)>
            AddProductToCartAsync(int productId, ShoppingCartType shoppingCartType, object body)
        {
            try
            {
                // The product id is inserted into the endpoint template with string.Format, while
                // the cart type is sent separately as the shoppingCartType query parameter in its
                // string form; the body object is forwarded as given.
                var (statusCode, addProductToCartResponse) =
                    await RequestAsync<AddProductToCartResponse>(
                        string.Format(ApiDefaults.AddProductToCartFromDetailsEndpoint, productId),
                        Method.Post,
                        body: body,
                        queryParameters: new List<QueryParameter>
                        {
                            new("shoppingCartType", $"{shoppingCartType}")
                        });

                return (statusCode, addProductToCartResponse);
            }
            catch
            {
                // This is reached for any exception from the request. Here default is the DTO
                // type's default value, so callers should not dereference it without checking the
                // status code first.
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }

        public async Task<(HttpStatusCode, CheckoutAttributeChangeResponse)>
            CheckoutAttributeChangeAsync(Dictionary<string, string> parameters)
        {
            try
            {
                // The parameters argument goes in the third positional slot, the same slot
                // UpdateCartAsync and RemoveDiscountCoupon use for their body, so the dictionary
                // is sent as the request body.
                var (statusCode, checkoutAttributeChangeResponse) =
                    await RequestAsync<CheckoutAttributeChangeResponse>(
                        ApiDefaults.CheckoutAttributeChangeEndpoint,
                        Method.Post,
                        parameters);

                return (statusCode, checkoutAttributeChangeResponse);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }

        public async Task<(HttpStatusCode, ShoppingCartModelDto)> UpdateCartAsync(
            object body)
        {
            try
            {
                var (statusCode, shoppingCartModelDto) =
                    await RequestAsync<ShoppingCartModelDto>(ApiDefaults.UpdateCartEndpoint, Method.Post, body);

                return (statusCode, shoppingCartModelDto);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }

        public async Task<(HttpStatusCode, ShoppingCartModelDto)>
            ApplyDiscountCouponAsync(string discountCouponCode, Dictionary<string, string> body)
        {
            try
            {
                // The coupon code travels as the discountCouponCode query parameter while the
                // dictionary is posted as the body; both this call and RemoveDiscountCoupon return
                // a ShoppingCartModelDto.
                var (statusCode, shoppingCartModelDto) =
                    await RequestAsync<ShoppingCartModelDto>(
                        ApiDefaults.ApplyDiscountCouponEndpoint,
                        Method.Post,
                        body: body,
                        queryParameters: new List<QueryParameter>
                        {
                            new("discountCouponCode", discountCouponCode)
                        });

                return (statusCode, shoppingCartModelDto);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }

        public async Task<(HttpStatusCode, ShoppingCartModelDto)>
            RemoveDiscountCoupon(Dictionary<string, string> body)
        {
            try
            {
                var (statusCode, shoppingCartModelDto) =
                    await RequestAsync<ShoppingCartModelDto>(
                        ApiDefaults.RemoveDiscountCouponEndpoint,
                        Method.Post,
                        body);

                return (statusCode, shoppingCartModelDto);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }

        public async Task<(HttpStatusCode, ShoppingCartModelDto)> GetShoppingCartAsync(
            int imageSize)
        {
            try
            {
                // The imageSize argument is formatted into the endpoint template itself, so a
                // value such as 200 becomes part of the endpoint string rather than a query
                // parameter.
                var (statusCode, shoppingCartModelDto) =
                    await RequestAsync<ShoppingCartModelDto>(
                        string.Format(ApiDefaults.GetShoppingCartEndpoint, imageSize),
                        Method.Get);

                return (statusCode, shoppingCartModelDto);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }

        public async Task<(HttpStatusCode, ShoppingCartItemsCountModelDto)> GetShoppingCartItemsCountAsync()
        {
            try
            {
                // This is a plain GET with no body or parameters; the count comes back in its own
                // DTO rather than in ShoppingCartModelDto.
                var (statusCode, shoppingCartItemsCountModelDto) =
                    await RequestAsync<ShoppingCartItemsCountModelDto>(
                        ApiDefaults.GetShoppingCartItemsCountEndpoint,
                        Method.Get);

                return (statusCode, shoppingCartItemsCountModelDto);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }
    }
}
