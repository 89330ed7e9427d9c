/*
 * Reads a response body holding a JSON list of validation failures and files each message under
 * the matching field of the given form model.
 */
using PELDERIX.ClientServices.Web.Client.Objects;
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json;

namespace PELDERIX.ClientServices.Web.Client.Utils.Extensions
{
    public static class HttpResponseMessageExtensions
    {
        public static async Task<ValidationMessageStore> GetValidationErrorsAsync<T>(this HttpResponseMessage response, EditContext editContext, T model)
        {
            List<CustomValidationFailure> errors = JsonConvert.DeserializeObject<List<CustomValidationFailure>>(await response.Content.ReadAsStringAsync());

            ValidationMessageStore result = new ValidationMessageStore(editContext);

            foreach (CustomValidationFailure error in errors)
            {
                // PropertyName must name a property of model for the message to attach to that
                // property's form field.
                FieldIdentifier field = new FieldIdentifier(model!, error.PropertyName);
                result.Add(field, error.ErrorMessage);
            }

            return result;
        }
    }
}
