/*
 * Builds in code the render fragments the sidebar uses: the bodies of the edit and delete dialogs,
 * and a disabled delete button. Each fragment opens one component, sets its parameters by name and
 * closes it, so the names must match the target component's parameters.
 */
using PELDERIX.ClientServices.Web.Client.Components.Schemes.Edit;
using PELDERIX.Components;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.View;

public partial class ViewSchemeSidebar
{
    public RenderFragment EditDialogContent() => new RenderFragment(builder =>
    {
        builder.OpenComponent<EditSchemeDialog>(0);
        builder.AddComponentParameter(1, "SchemeId", Scheme.Id);
        // Passes the parent's GetSchemeDetails on as the edit dialog's SchemeUpdatedAsync, so the
        // dialog can call back to the page that owns this sidebar.
        builder.AddComponentParameter(2, "SchemeUpdatedAsync", EventCallback.Factory.Create(this, GetSchemeDetails));
        builder.CloseComponent();
    });
    
    public RenderFragment DeleteDialogPopupContent(string uri, string redirect) => new RenderFragment(builder =>
    {
        builder.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(0);
        builder.AddComponentParameter(1, "Uri", uri);
        builder.AddComponentParameter(2, "PageToRedirect", redirect);
        builder.CloseComponent();
    });
    
    public RenderFragment DisabledDeleteButtonForScheme() => new RenderFragment(builder =>
    {
        builder.OpenComponent<FAButton>(0);
        builder.AddComponentParameter(1, "Disabled", true);
        builder.AddComponentParameter(2, "Color", Color.Error);
        builder.AddComponentParameter(3, "StartIcon", Icons.Material.Filled.Delete);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, "Delete")));
        builder.CloseComponent();
    });
}
