/*
 * Closes a dialog through its reference, for components that hold one.
 */
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Utils.Helpers;

public static class DialogHelper
{
    public static void Close(IDialogReference dialog) => dialog.Close();
}
