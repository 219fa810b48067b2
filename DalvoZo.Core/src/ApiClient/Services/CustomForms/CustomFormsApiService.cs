/*
 * Wraps two custom-form calls around the shared base request helper. The first fetches the form
 * configured for a widget zone. The second posts filled-in field values for one form. Each method
 * returns the HTTP status together with the deserialized payload. Any thrown exception becomes
 * ApiDefaults.ClientExceptionStatusCode with a null payload, so callers check the code rather than
 * catching.
 */
using DalvoZo.Core.ApiClient.Dtos.CustomForms;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.CustomForms
{
    /// <inheritdoc />
    public sealed class CustomFormsApiService : BaseApiService, ICustomFormsApiService
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="accountApiService">Account api service</param>
        public CustomFormsApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode code, CustomFormModelDto response)> GetCustomFormByWidgetZoneAsync(
            string widgetZone)
        {
            // The widget zone is sent as an encoded query parameter, so values containing spaces,
            // ampersands or other reserved characters reach the server as one intact value.
            try
            {
                (HttpStatusCode httpStatus, CustomFormModelDto customForm) =
                    await RequestAsync<CustomFormModelDto>(
                    endpoint: ApiDefaults.GetCustomFormByWidgetZoneEndpoint, method: Method.Get,
                    queryParameters: new List<QueryParameter>()
                    {
                        new QueryParameter(name: "widgetZone", value: widgetZone, encode: true)
                    });

                return (httpStatus, customForm);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode code, CustomFormResult response)> SubmitFormAsync(
            int customFormId, Dictionary<string, string> body)
        {
            // The form id is sent twice: it is formatted into the endpoint path template and also
            // sent as a customFormId header. The dictionary of field names to values becomes the
            // POST body.
            try
            {
                (HttpStatusCode httpStatus, CustomFormResult customFormResult) =
                    await RequestAsync<CustomFormResult>(
                    endpoint: string.Format(ApiDefaults.SubmitCustomFormEndpoint, customFormId),
                    method: Method.Post,
                    body: body,
                    headers: new List<HeaderParameter>()
                    {
                        new HeaderParameter(name: "customFormId", value: customFormId.ToString())
                    });

                return (httpStatus, customFormResult);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
