/*
 * Shows one client service in a tabbed dialog with a details tab and a fixed fees tab. On
 * initialization it copies the client and service ids from the ClientService parameter.
 * GetClientDetails then rebuilds the tab list and requests a render, and FATabs receives that list
 * and renders each tab's fragment. The parent's list-refresh callbacks are passed on to the
 * details tab.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View.Model;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View;

[Authorize(Policy = "IsEnabled")]
public class ViewClientServiceDialog : ComponentBase
{
    /// <summary>
    /// Rebuilt by GetClientDetails; it is cleared first, so a repeat call still leaves exactly two
    /// tabs.
    /// </summary>
    private readonly List<FATabView> _tabs = [];

    [Parameter] public ViewClientService.Response ClientService { get; set; } = default!;
    [Parameter] public EventCallback UpdateClientServicesList { get; set; }
    [Parameter] public EventCallback UpdateContractsList { get; set; }

    /// <summary>
    /// Copied from ClientService only during initialization; later changes to that parameter do not
    /// update these fields.
    /// </summary>
    public int ClientId;
    public int ServiceId;

    protected override async Task OnInitializedAsync()
    {
        ClientId = ClientService.ClientId;
        ServiceId = ClientService.ServiceId;
        await GetClientDetails();
    }

    protected Task GetClientDetails()
    {
        // Calls the synchronous initialization hook, which this class does not override.
        OnInitialized();
        _tabs.Clear();

        // Each tab gets a fresh Guid as its Id on every rebuild.
        _tabs.Add(new FATabView()
        {
            Content = ClientServiceDetailsTab(),
            Name = "Details",
            Id = Guid.NewGuid()
        });

        _tabs.Add(new FATabView()
        {
            Content = FinancialsFixedFeesTab(),
            Name = "Fixed Fees",
            Id = Guid.NewGuid()
        });

        // Requests a re-render so FATabs picks up the rebuilt list.
        StateHasChanged();
        return Task.CompletedTask;
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<FATabs>(0);
        __builder.AddComponentParameter(1, "_tabs", _tabs);
        __builder.AddComponentParameter(2, "WithinDialog", true);
        __builder.AddComponentParameter(3, "Elevation", 0);
        __builder.AddComponentParameter(4, "Rounded", true);
        __builder.AddComponentParameter(5, "PanelClass", "pt-2 pb-2");
        __builder.AddComponentParameter(6, "HideSlider", true);
        __builder.AddComponentParameter(7, "Colour", Color.Transparent);
        __builder.AddComponentParameter(8, "MinimumTabWidth", "20px");
        __builder.CloseComponent();
    }

    public RenderFragment ClientServiceDetailsTab() => __builder2 =>
    {
        __builder2.OpenComponent<ClientServiceDetails>(9);
        __builder2.AddComponentParameter(10, "ClientId", ClientId);
        // The client id comes from the copied field, while the client service id is read from the
        // parameter each time this tab renders.
        __builder2.AddComponentParameter(11, "ClientServiceId", ClientService.Id);
        // Forwards the parent's callbacks so that actions in the details tab can make the parent
        // refresh its client service and contract lists.
        __builder2.AddComponentParameter(12, "UpdateClientServicesList", EventCallback.Factory.Create(this, UpdateClientServicesList));
        __builder2.AddComponentParameter(13, "UpdateContractsList", EventCallback.Factory.Create(this, UpdateContractsList));
        __builder2.CloseComponent();
    };

    public RenderFragment FinancialsFixedFeesTab() => __builder2 =>
    {
        // Hosts the fixed-fee table for this client service; the qualified name separates the
        // component class from the namespace of the same name.
        __builder2.OpenComponent<FinancialsFixedFee.FinancialsFixedFee>(14);
        __builder2.AddComponentParameter(15, "ClientId", ClientId);
        __builder2.AddComponentParameter(16, "ClientServiceId", ClientService.Id);
        __builder2.CloseComponent();
    };
}
