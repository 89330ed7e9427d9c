/*
 * Builds a mailto link for a contact list and shows it as an email button. MailTo.GetMailToString
 * fetches the list's members from the API and splits their email addresses into TO, CC and BCC by
 * recipient type. It then joins them into one mailto string with an optional subject.
 * EmailToButton requests that string once, when it initializes, and passes it as the Href of a
 * filled MudButton.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDERIX.ClientServices.Web.Client.Components.Generic
{
    public class MailTo : IMailTo
    {
        /// <summary>
        /// The recipient lists, the built link and the query flag are public fields that each
        /// GetMailToString call overwrites.
        /// </summary>
        public List<string> TO;
        public List<string> CC;
        public List<string> BCC;
        public string href;
        public bool firstQuery;

        public async Task<string> GetMailToString(AuthClient authClient, int contactListId, string subject)
        {
            var URl = $"api/ContactListMember/ViewAllByContactList/V1?ContactListId={contactListId}&pageSize=10&returnAll=true";
            var response = await authClient.GetFromJsonAsync<ViewAllContactListMembers.Response>(URl);

            TO = response.ContactListMembers.Where(x => x.EmailRecipientTypeId == EmailRecipientType.TO.Value).Select(x => x.Contact.Email).ToList();
            CC = response.ContactListMembers.Where(x => x.EmailRecipientTypeId == EmailRecipientType.CC.Value).Select(x => x.Contact.Email).ToList();
            BCC = response.ContactListMembers.Where(x => x.EmailRecipientTypeId == EmailRecipientType.BCC.Value).Select(x => x.Contact.Email).ToList();

            // Stays true until a query part is written, so the first of cc, bcc and Subject gets
            // '?' and the rest get '&'. Example: TO [a, b], no CC, BCC [c] and subject Hi give
            // mailto:a;b?bcc=c&Subject=Hi.
            firstQuery = true;

            href = "mailto:";
            if (TO.Any())
            {
                foreach (var item in TO)
                {
                    href += item + ";";
                }
                // Drops the trailing semicolon left by the loop. It only runs inside the Any()
                // check, so an empty list never loses a character.
                href = href.Remove(href.Length - 1);
            }
            if (CC.Any())
            {
                href += "?cc=";
                foreach (var item in CC)
                {
                    href += item + ";";
                }
                href = href.Remove(href.Length - 1);
                firstQuery = false;
            }
            if (BCC.Any())
            {
                href += firstQuery ? "?bcc=" : "&bcc=";
                foreach (var item in BCC)
                {
                    href += item + ";";
                }
                href = href.Remove(href.Length - 1);
                firstQuery = false;
            }

            // A null or empty subject adds nothing to the link.
            if (!string.IsNullOrEmpty(subject))
            {
                href += firstQuery ? "?Subject=" : "&Subject=";
                href += subject;
                firstQuery = false;
            }

            return href;
        }
    }

    [Authorize(Policy = "IsEnabled")]
    public class EmailToButton : MudButton
    {
        [Inject] private AuthClient authClient { get; set; }
        [Inject] private IMailTo mailTo { get; set; }

        [Parameter]
        public string? Subject { get; set; }

        [Parameter]
        public int ContactListId { get; set; }

        public string href;

        /// <summary>
        /// The first render can happen before this await completes, so href may still be null then;
        /// Blazor renders again once it is set.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            href = await mailTo.GetMailToString(authClient, ContactListId, Subject);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders an inner MudButton, passing on the Disabled and Target values this component
            // inherits from MudButton.
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Disabled", Disabled);
            builder.AddComponentParameter(2, "Variant", Variant.Filled);
            builder.AddComponentParameter(3, "Color", Color.Default);
            builder.AddComponentParameter(4, "FullWidth", true);
            builder.AddComponentParameter(5, "Href", href);
            builder.AddComponentParameter(6, "Target", Target);
            builder.AddComponentParameter(7, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 4l-8 5-8-5V6l8 5 8-5v2z\"/>");
            builder.AddComponentParameter(8, "DisableElevation", true);
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(10, "Email")));
            builder.CloseComponent();
        }
    }
}
