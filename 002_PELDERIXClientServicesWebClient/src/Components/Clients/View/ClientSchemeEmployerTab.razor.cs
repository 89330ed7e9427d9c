/*
 * Fetches one client's record by id and shows either a notice card or a schemes table and an
 * employers table for that client. Each table component gets a callback into
 * ReloadClientSchemeEmployersTabAsync, so a change made inside a table refetches the client here.
 * The counts from the previous fetch are compared with the new ones, and a table is told to reload
 * only when its own count changed. The component references are captured during rendering, so they
 * stay null until the tables have been rendered once.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.View;

[Authorize(Policy = "IsEnabled")]
public class ClientSchemeEmployerTab : ComponentBase
{
    [Inject] private AuthClient _authClient { get; set; } = null!;
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;

    [Parameter] public int ClientId { get; set; }

    /// <summary>
    /// Null until the first successful fetch; BuildRenderTree renders only the empty outer div
    /// while it is null.
    /// </summary>
    public Model.View.ViewClient.Response Client = null!;
    
    public ClientEmployers.ClientEmployers ClientEmployersTabItem = null!;
    public ClientSchemes.ClientSchemes ClientSchemesTabItem = null!;
    
    /// <summary>
    /// Assigned only after the first load returns, so any render started inside that load still
    /// sees the default false.
    /// </summary>
    private bool _isViewOwn;
    
    /// <summary>
    /// For example, 0 schemes and 0 employers shows the notice card, while 2 schemes and 0
    /// employers shows the tables with the employers block hidden.
    /// </summary>
    private bool _noSchemesOrEmployers => Client.ClientSchemesCount + Client.ClientEmployersCount == 0;


    protected override async Task OnInitializedAsync()
    {
        await ReloadClientSchemeEmployersTabAsync();
        
        _isViewOwn = _currentUser.IsViewOwn();
    }

    public async Task ReloadClientSchemeEmployersTabAsync()
    {
        var response = await _authClient.GetAsync($"api/Client/View/V1/{ClientId}");
        
        // Captured before Client is replaced so the new counts can be compared. On the first load
        // they are 0, but the table references are still null then, so no table reload happens.
        var oldNumberOfSchemes = Client != null ? Client.ClientSchemesCount : 0;
        var oldNumberOfEmployers = Client != null ? Client.ClientEmployersCount : 0;

        if (response.IsSuccessStatusCode)
        {
            Client = await response.Content.ReadFromJsonAsync<Model.View.ViewClient.Response>();
        }
        else
        {
            // On failure Client keeps whatever the previous fetch returned, so the count checks
            // below compare against unchanged values.
            _navigationManager.NavigateTo($"error?statusCode={(int)response.StatusCode}");
        }

        if (Client == null)
        {
            return;
        }

        // A table whose count is unchanged is not reloaded here, even if this method was triggered
        // by that table.
        if (oldNumberOfSchemes != Client.ClientSchemesCount && ClientSchemesTabItem != null)
        {
            await ClientSchemesTabItem.ReloadTable();
        }

        if (oldNumberOfEmployers != Client.ClientEmployersCount && ClientEmployersTabItem != null)
        {
            await ClientEmployersTabItem.ReloadTable();
        }
        
        // Re-renders so the notice card and the is-hidden classes follow the new counts.
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        if (Client != null)
        {
            if (_noSchemesOrEmployers)
            {
                builder.OpenComponent<FACard>(2);
                builder.AddComponentParameter(3, "Title", "No related schemes or employers");
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    cardBuilder.OpenComponent<MudText>(5);
                    cardBuilder.AddComponentParameter(6, "Typo", Typo.body1);
                    cardBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddMarkupContent(8, "This client has no schemes or employers associated with it. ");
                        textBuilder.AddContent(9, !_isViewOwn ? "Assign schemes or employers using the buttons to the left." : "");
                    }));
                    cardBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(10, "div");
                // An empty list is hidden by a CSS class instead of being left out. This keeps the
                // child component, and the reference captured to it, alive for later reloads.
                builder.AddAttribute(11, "class", Client.ClientSchemesCount == 0 ? "is-hidden" : "");
                builder.OpenComponent<ClientSchemes.ClientSchemes>(13);
                // Lets the child trigger a refetch of the client, which refreshes the counts and
                // may reload either table.
                builder.AddComponentParameter(14, "EventCallback", EventCallback.Factory.Create(this, ReloadClientSchemeEmployersTabAsync));
                builder.AddComponentParameter(15, "ClientId", Client.Id);
                builder.AddComponentReferenceCapture(16, value => ClientSchemesTabItem = (ClientSchemes.ClientSchemes)value);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", Client.ClientEmployersCount == 0 ? "is-hidden" : "");
                builder.OpenComponent<ClientEmployers.ClientEmployers>(20);
                builder.AddComponentParameter(21, "EventCallback", EventCallback.Factory.Create(this, ReloadClientSchemeEmployersTabAsync));
                builder.AddComponentParameter(22, "ClientId", Client.Id);
                builder.AddComponentReferenceCapture(23, value => ClientEmployersTabItem = (ClientEmployers.ClientEmployers)value);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
        builder.CloseElement();
    }
}
