/*
 * Renders a details card for one client showing its IRIS code, status, office, verified flag and,
 * when present, its notes, followed by Edit and Delete buttons that appear according to role flags
 * read once from the current user at initialization. Edit opens an FADialog hosting
 * EditClientDialog, which is handed the current Client and a callback that forwards to
 * RefreshClientDetails so the parent can reload after a save. Delete opens an FADialog hosting
 * ConfirmationDeleteDialog with this client's delete endpoint and "Clients" as the page to
 * redirect to. Client must be set before the first render, because its members are read without
 * null checks.
 */
using PELDERIX.Components;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components.Clients.Edit;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients;

[Authorize(Policy = "IsEnabled")]
public class ViewClientSidebar : ComponentBase
{
    /// <summary>
    /// SVG path markup passed to FAButton as its StartIcon; DeleteIcon below is used the same way
    /// for the delete button.
    /// </summary>
    private const string EditIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
    private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

    /// <summary>
    /// Read directly during rendering, including Client.ClientStatus.Name and Client.Office.Name,
    /// so a null Client, status or office throws when the card renders.
    /// </summary>
    [Parameter]
    public ViewClient.Response Client { get; set; } = null!;

    /// <summary>
    /// Not invoked here; it is forwarded to EditClientDialog as its ClientUpdatedAsync parameter.
    /// </summary>
    [Parameter]
    public EventCallback RefreshClientDetails { get; set; }

    [Inject]
    private IDialogService _dialogService { get; set; } = null!;

    [Inject]
    private ICurrentUserService _currentUser { get; set; } = null!;

    /// <summary>
    /// Holds only the most recently opened dialog, because each Open method overwrites it.
    /// </summary>
    public IDialogReference DialogRef = null!;

    /// <summary>
    /// These flags are cached once in OnInitialized, so a role change is not reflected until the
    /// component is initialized again.
    /// </summary>
    private bool _isSuperAdmin;
    private bool _isAtLeastAdmin;
    private bool _isEditOwn;

    protected override void OnInitialized()
    {
        _isSuperAdmin = _currentUser.IsSuperAdmin();
        _isAtLeastAdmin = _currentUser.IsAtLeastAdmin();
        _isEditOwn = _currentUser.IsEditOwn();
    }

    /// <summary>
    /// The edit fragment is built when the button is clicked, so it captures the Client instance
    /// current at that moment.
    /// </summary>
    private Task OpenEditFormDialog()
    {
        DialogParameters parameters = new()
        {
            ["DialogContent"] = EditDialogContent()
        };

        // Show opens the dialog and returns at once, so the method completes synchronously without
        // waiting for the dialog to close.
        DialogRef = _dialogService.Show<FADialog>("Edit Client", parameters);

        return Task.CompletedTask;
    }

    private Task OpenAreYouSureFormDialog()
    {
        // For example, Client.Id 42 gives "api/Client/Delete/V1/42", and after the POST the
        // confirmation dialog navigates to "Clients".
        DialogParameters parameters = new()
        {
            ["DialogContent"] = DeleteDialogPopupContent($"api/Client/Delete/V1/{Client.Id}", "Clients")
        };

        DialogRef = _dialogService.Show<FADialog>("Are you sure?", parameters);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor's diffing uses to match frames between
    /// renders, so each must stay unique and unchanged within its builder, including inside
    /// conditional blocks.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FACard>(0);
        builder.AddAttribute(1, "Class", "mt-4");
        builder.AddAttribute(2, "Title", "Details");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudText>(4);
            card.AddAttribute(5, "Typo", Typo.h6);
            card.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(7, "IRIS code:")));
            card.CloseComponent();
            // Whitespace markup between the text blocks, matching the spacing of a Razor template.
            card.AddMarkupContent(8, "\r\n    ");
            card.OpenComponent<MudText>(9);
            card.AddAttribute(10, "Typo", Typo.body1);
            card.AddAttribute(11, "Class", "pb-6");
            card.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, Client.IrisCode)));
            card.CloseComponent();
            card.AddMarkupContent(14, "\r\n    ");

            card.OpenComponent<MudText>(15);
            card.AddAttribute(16, "Typo", Typo.h6);
            card.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, "Status:")));
            card.CloseComponent();
            card.AddMarkupContent(19, "\r\n    ");
            card.OpenComponent<MudText>(20);
            card.AddAttribute(21, "Typo", Typo.body1);
            card.AddAttribute(22, "Class", "pb-6");
            card.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, Client.ClientStatus.Name)));
            card.CloseComponent();
            card.AddMarkupContent(25, "\r\n    ");

            card.OpenComponent<MudText>(26);
            card.AddAttribute(27, "Typo", Typo.h6);
            card.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, "Office:")));
            card.CloseComponent();
            card.AddMarkupContent(30, "\r\n    ");
            card.OpenComponent<MudText>(31);
            card.AddAttribute(32, "Typo", Typo.body1);
            card.AddAttribute(33, "Class", "pb-6");
            card.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, Client.Office.Name)));
            card.CloseComponent();
            card.AddMarkupContent(36, "\r\n    ");

            card.OpenComponent<MudText>(37);
            card.AddAttribute(38, "Typo", Typo.h6);
            card.AddAttribute(39, "ChildContent", (RenderFragment)(text => text.AddContent(40, "Verified:")));
            card.CloseComponent();
            card.AddMarkupContent(41, "\r\n    ");
            card.OpenComponent<MudText>(42);
            card.AddAttribute(43, "Typo", Typo.body1);
            card.AddAttribute(44, "Class", "pb-6");
            // The boolean is shown as "Yes" or "No" rather than True or False.
            card.AddAttribute(45, "ChildContent", (RenderFragment)(text => text.AddContent(46, Client.IsVerified ? "Yes" : "No")));
            card.CloseComponent();

            // The Notes heading and text are left out when Notes is null or empty.
            if (!string.IsNullOrEmpty(Client.Notes))
            {
                card.OpenComponent<MudText>(47);
                card.AddAttribute(48, "Typo", Typo.h6);
                card.AddAttribute(49, "ChildContent", (RenderFragment)(text => text.AddContent(50, "Notes:")));
                card.CloseComponent();
                card.AddMarkupContent(51, "\r\n        ");
                card.OpenComponent<MudText>(52);
                card.AddAttribute(53, "Typo", Typo.body1);
                card.AddAttribute(54, "Class", "pb-6");
                card.AddAttribute(55, "ChildContent", (RenderFragment)(text => text.AddContent(56, Client.Notes)));
                card.CloseComponent();
            }

            card.OpenComponent<MudGrid>(57);
            card.AddAttribute(58, "Class", "pt-2");
            card.AddAttribute(59, "ChildContent", (RenderFragment)(grid =>
            {
                // Edit appears if either flag is set; in MudBlazor's 12-column grid, xs 6 gives
                // each button half a row.
                if (_isAtLeastAdmin || _isEditOwn)
                {
                    grid.OpenComponent<MudItem>(60);
                    grid.AddAttribute(61, "xs", 6);
                    grid.AddAttribute(62, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<FAButton>(63);
                        item.AddAttribute(64, "Color", Color.Default);
                        item.AddAttribute(65, "StartIcon", EditIcon);
                        item.AddAttribute(66, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenEditFormDialog));
                        item.AddAttribute(67, "ChildContent", (RenderFragment)(button => button.AddContent(68, "Edit")));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }

                // Delete appears only for super admins and sits beside Edit when both are shown.
                if (_isSuperAdmin)
                {
                    grid.OpenComponent<MudItem>(69);
                    grid.AddAttribute(70, "xs", 6);
                    grid.AddAttribute(71, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<FAButton>(72);
                        item.AddAttribute(73, "Color", Color.Error);
                        item.AddAttribute(74, "StartIcon", DeleteIcon);
                        item.AddAttribute(75, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAreYouSureFormDialog));
                        item.AddAttribute(76, "ChildContent", (RenderFragment)(button => button.AddContent(77, "Delete")));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment rather than rendering directly, so the dialog service can render
    /// EditClientDialog inside the FADialog.
    /// </summary>
    public RenderFragment EditDialogContent()
    {
        return builder =>
        {
            builder.OpenComponent(0, typeof(EditClientDialog));
            builder.AddAttribute(1, "Client", Client);
            builder.AddAttribute(2, "ClientUpdatedAsync", EventCallback.Factory.Create(this, RefreshClientDetails));
            builder.CloseComponent();
        };
    }

    /// <summary>
    /// Only Uri and PageToRedirect are set, so the confirmation dialog keeps its defaults: "Yes"
    /// and "Cancel" buttons, the "Successfully deleted!" message, and no prompt text or checkbox.
    /// </summary>
    public RenderFragment DeleteDialogPopupContent(string uri, string redirect)
    {
        return builder =>
        {
            builder.OpenComponent(0, typeof(ConfirmationDeleteDialog.ConfirmationDeleteDialog));
            builder.AddAttribute(1, "Uri", uri);
            builder.AddAttribute(2, "PageToRedirect", redirect);
            builder.CloseComponent();
        };
    }
}
