/*
 * Declares form retrieval by widget zone name and submission by form id, where field values go as
 * a string-to-string dictionary and a CustomFormResult comes back.
 */
using DalvoZo.Core.ApiClient.Dtos.CustomForms;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.CustomForms
{
    public interface ICustomFormsApiService
    {
        Task<(HttpStatusCode code, CustomFormModelDto response)> GetCustomFormByWidgetZoneAsync(string widgetZone);

        Task<(HttpStatusCode code, CustomFormResult response)> SubmitFormAsync(int customFormId,
            Dictionary<string, string> form);
    }
}
