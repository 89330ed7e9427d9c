/*
 * Plain data holder pairing a property name with its validation error message.
 */
namespace PELDERIX.ClientServices.Web.Client.Objects
{
    public class CustomValidationFailure
    {
        public CustomValidationFailure()
        {
        }

        public string PropertyName { get; set; }
        public string ErrorMessage { get; set; }
    }
}
