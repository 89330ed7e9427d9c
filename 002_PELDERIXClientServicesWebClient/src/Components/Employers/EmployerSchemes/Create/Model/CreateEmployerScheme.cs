/*
 * Request shape used in two ways: filtered scheme lists are read into Schemes and TotalCount, and
 * an employer–scheme link is posted using EmployerId, SchemeId and Page. Regenerate builds a new
 * instance holding only the four scalar values, so the posted body carries neither list.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.View;


namespace PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.Create.Model;


public class CreateEmployerScheme
{
	public class Request
	{
		public int EmployerId { get; set; }

		public IEnumerable<ViewEmployerScheme.Response> Schemes { get; set; } = null!;

		public IEnumerable<ViewEmployerScheme.Response> Employers { get; set; } = null!;
        public int                                      TotalCount { get; set; }
        public int?                                     Page { get; set; }      

        public int SchemeId { get; set; }
        
        public Request Regenerate()
		{
			return new()
            {
                EmployerId = EmployerId,
                TotalCount = TotalCount,
                Page       = Page,
                SchemeId   = SchemeId
            };
		}
	}
}
