/*
 * Contract that asynchronously builds a mail-to string from a contact list and subject.
 */
using PELDERIX.ClientServices.Web.Client.HttpClients;

namespace PELDERIX.ClientServices.Web.Client.Components.Generic;

public interface IMailTo
{
    Task<string> GetMailToString(AuthClient authClient, int contactListId, string subject);
}
