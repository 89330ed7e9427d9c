/*
 * The request that creates a scheme, edited field by field in the dialog's form.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Create.Model;

public class CreateScheme
{
    public class Request
    {
        public string Name { get; set; }
        public int PSRNumber { get; set; }
        public int SchemeTypeId { get; set; }
        public string? CompendiaCode { get; set; }
        public bool ContractedOut { get; set; }

        /// <summary>
        /// Returns a new Request with the five properties copied across.
        /// </summary>
        public Request Regenerate()
        {
            return new Request
            {
                Name = Name,
                PSRNumber = PSRNumber,
                SchemeTypeId = SchemeTypeId,
                CompendiaCode = CompendiaCode,
                ContractedOut = ContractedOut
            };
        }
    }
}
