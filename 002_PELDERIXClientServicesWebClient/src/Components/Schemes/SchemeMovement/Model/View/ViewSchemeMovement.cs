/*
 * Shape of the scheme movement data read from the server: a scheme id plus a list of movement
 * rows, each holding member counts per category and a creation time.
 */
namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.SchemeMovement.Model.View
{
    public class ViewSchemeMovement
    {
        public class Response
        {
            public int SchemeId { get; set; }
            public IEnumerable<MovementData> Movements { get; set; } = null!;
        }

        public class MovementData
        {
            public int Id { get; set; }
            public string CompendiaCode { get; set; } = null!;
            public int Active { get; set; }
            public int Deferred { get; set; }
            public int Pensioner { get; set; }
            public int Other { get; set; }
            /// <summary>
            /// Computed from the four counts and never stored; for example, Active 3, Deferred 2,
            /// Pensioner 1 and Other 0 give 6.
            /// </summary>
            public int Total
            {
                get
                {
                    return Active + Deferred + Pensioner + Other;
                }
            }
            public DateTime CreatedOn { get; set; }
        }
    }
}
