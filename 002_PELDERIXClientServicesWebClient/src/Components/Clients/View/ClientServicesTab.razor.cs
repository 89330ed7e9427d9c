/*
 * Stacks a services table component and a contracts table component for one client id. Both
 * components receive the same pair of reload callbacks, so either one can ask itself or the other
 * to reload its table. The callbacks reach the children through the component references captured
 * during rendering.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.View;

[Authorize(Policy = "IsEnabled")]
public class ClientServicesTab : ComponentBase
{
    [Parameter] public int ClientId { get; set; }
    
    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it is null before the first render.
    /// </summary>
    public ClientContracts.ClientContracts clientContractsTabItem = null!;
    public ClientServices.ClientServices clientServicesTabItem = null!;
    
    /// <summary>
    /// Does nothing until the contracts component has been rendered and captured. When it runs, the
    /// table reload finishes before this component re-renders.
    /// </summary>
    public async Task ReloadClientContractsTab()
    {
        if (clientContractsTabItem != null)
        {
            await clientContractsTabItem.ReloadTable();
            StateHasChanged();
        }
    }

    public async Task ReloadClientServicesTab()
    {
        if (clientServicesTabItem != null)
        {
            await clientServicesTabItem.ReloadTable();
            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ClientServices.ClientServices>(0);
        builder.AddComponentParameter(1, "ClientId", ClientId);
        // Passing both callbacks to each child lets a change in one table refresh the other
        // without a full page reload.
        builder.AddComponentParameter(2, "ReloadContractsTable", EventCallback.Factory.Create(this, ReloadClientContractsTab));
        builder.AddComponentParameter(3, "ReloadServicesTable", EventCallback.Factory.Create(this, ReloadClientServicesTab));
        builder.AddComponentReferenceCapture(4, value => clientServicesTabItem = (ClientServices.ClientServices)value);
        builder.CloseComponent();
        // Adds a line break between the two components in the rendered markup.
        builder.AddMarkupContent(5, "\r\n");
        builder.OpenComponent<ClientContracts.ClientContracts>(6);
        builder.AddComponentParameter(7, "ClientId", ClientId);
        builder.AddComponentParameter(8, "ReloadContractsTable", EventCallback.Factory.Create(this, ReloadClientContractsTab));
        builder.AddComponentParameter(9, "ReloadServicesTable", EventCallback.Factory.Create(this, ReloadClientServicesTab));
        builder.AddComponentReferenceCapture(10, value => clientContractsTabItem = (ClientContracts.ClientContracts)value);
        builder.CloseComponent();
    }
}
