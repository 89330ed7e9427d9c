/*
 * Builds the card's markup by hand with RenderTreeBuilder: three filters (search, category, DP
 * role), a server-paged table of services with a View button per row, and a Create button hidden
 * for view-own users. Each filter and button is wired to a handler in the companion partial. The
 * table gets ServerReloadAsync as its data source and is captured into _table so those handlers
 * can reload it. Static helpers emit repeated select items and cells, and public methods return
 * the render fragments placed inside the create and view dialogs.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.View.Model;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PELDERIX.Library.Abstracts;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices;

public partial class ClientServices : ComponentBase
{
    /// <summary>
    /// Inner SVG markup handed to FAButton as StartIcon; DisabledCreateButtonForEmployer repeats
    /// the same markup inline.
    /// </summary>
    private const string AddIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";

    private const string ViewIcon =
        "<rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\" y=\"0\"/><path d=\"M12,2C6.48,2,2,6.48,2,12c0,5.52,4.48,10,10,10s10-4.48,10-10C22,6.48,17.52,2,12,2z M13.88,11.54l-4.96,4.96l-1.41-1.41 l4.96-4.96L10.34,8l5.65,0.01L16,13.66L13.88,11.54z\"/>";

    /// <summary>
    /// Sequence numbers must stay fixed per source position so Blazor can diff renders. The gaps
    /// between literal numbers leave room for the helpers, which each take a block starting at the
    /// number given: AddSelectItem at 24 uses 24 to 27, so the loop starts at 28.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FACard>(0);
        builder.AddComponentParameter(1, "Title", "Services");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(builder2 =>
        {
            // Each filter sits in a MudItem that spans the full width on small screens (xs 12) and
            // a third of the row on medium ones (md 4).
            builder2.OpenComponent<MudGrid>(3);
            builder2.AddComponentParameter(4, "Class", "mb-4");
            builder2.AddAttribute(5, "ChildContent", (RenderFragment)(builder3 =>
            {
                builder3.OpenComponent<MudItem>(6);
                builder3.AddComponentParameter(7, "xs", 12);
                builder3.AddComponentParameter(8, "md", 4);
                builder3.AddAttribute(9, "ChildContent", (RenderFragment)(builder4 =>
                {
                    builder4.OpenComponent<FASearch<string>>(10);
                    builder4.AddComponentParameter(11, "StyleVariant", FAVariant.Primary);
                    // Search receives the current term so the box keeps it across re-renders;
                    // SearchChanged updates the field and reloads the table.
                    builder4.AddComponentParameter(12, "Search", _searchTerm);
                    builder4.AddComponentParameter(13, "SearchChanged",
                        EventCallback.Factory.Create<string>(this, OnSearchAsync));
                    builder4.CloseComponent();
                }));
                builder3.CloseComponent();

                builder3.OpenComponent<MudItem>(15);
                builder3.AddComponentParameter(16, "xs", 12);
                builder3.AddComponentParameter(17, "md", 4);
                builder3.AddAttribute(18, "ChildContent", (RenderFragment)(builder4 =>
                {
                    builder4.OpenComponent<FASelect<int>>(19);
                    builder4.AddComponentParameter(20, "StyleVariant", FAVariant.Primary);
                    builder4.AddComponentParameter(21, "ValueChanged",
                        EventCallback.Factory.Create<int>(this, OnServiceCategoryIdDropdownChangedAsync));
                    builder4.AddComponentParameter(22, "Label", "Category");
                    builder4.AddAttribute(23, "ChildContent", (RenderFragment)(builder5 =>
                    {
                        // Value 0 stands for All, which ServerReloadAsync treats as no category
                        // filter.
                        AddSelectItem(builder5, 24, 0, "All");
                        foreach (var item in Enumeration.GetAll<ServiceCategory>())
                        {
                            // Every item reuses sequence 28, as Blazor expects inside a loop. The
                            // enumeration item itself is the content, so its string form is what
                            // is shown.
                            AddSelectItem(builder5, 28, item.Value, item);
                        }
                    }));
                    builder4.CloseComponent();
                }));
                builder3.CloseComponent();

                builder3.OpenComponent<MudItem>(33);
                builder3.AddComponentParameter(34, "xs", 12);
                builder3.AddComponentParameter(35, "md", 4);
                builder3.AddAttribute(36, "ChildContent", (RenderFragment)(builder4 =>
                {
                    builder4.OpenComponent<FASelect<int>>(37);
                    builder4.AddComponentParameter(38, "StyleVariant", FAVariant.Primary);
                    builder4.AddComponentParameter(39, "ValueChanged",
                        EventCallback.Factory.Create<int>(this, OnDPRoleIdDropdownChangedAsync));
                    builder4.AddComponentParameter(40, "Label", "DP Role");
                    builder4.AddAttribute(41, "ChildContent", (RenderFragment)(builder5 =>
                    {
                        // Same pattern as the category filter: 0 means no DP role filter.
                        AddSelectItem(builder5, 42, 0, "All");
                        foreach (var item in Enumeration.GetAll<DPRole>())
                        {
                            AddSelectItem(builder5, 46, item.Value, item);
                        }
                    }));
                    builder4.CloseComponent();
                }));
                builder3.CloseComponent();
            }));
            builder2.CloseComponent();

            builder2.OpenComponent<FAServerTable<ViewClientService.Response>>(51);
            // Bound to the flag that ServerReloadAsync sets while a request is running.
            builder2.AddComponentParameter(52, "Loading", _showTableLoading);
            builder2.AddComponentParameter(53, "LoadingProgressColor", Color.Transparent);
            builder2.AddComponentParameter(54, "Class", "mb-4");
            // The table calls this delegate with its paging and sort state whenever it loads,
            // including after ReloadTable.
            builder2.AddComponentParameter(55, "ServerData",
                new Func<TableState, Task<TableData<ViewClientService.Response>>>(ServerReloadAsync));
            builder2.AddComponentParameter(56, "HeaderContent", (RenderFragment)(builder3 =>
            {
                builder3.OpenComponent<MudTh>(57);
                builder3.AddAttribute(58, "ChildContent", (RenderFragment)(builder4 =>
                {
                    builder4.OpenComponent<MudTableSortLabel<ViewClientService.Response>>(59);
                    // Only the name column is sortable; this label is sent to the server as
                    // sortLabel in the request path.
                    builder4.AddComponentParameter(60, "SortLabel", "service_field");
                    builder4.AddAttribute(61, "ChildContent", (RenderFragment)(builder5 => builder5.AddContent(62, "Name")));
                    builder4.CloseComponent();
                }));
                builder3.CloseComponent();

                AddHeaderCell(builder3, 64, "Category");
                AddHeaderCell(builder3, 68, "Start date");
                AddHeaderCell(builder3, 72, "End date");
                AddHeaderCell(builder3, 76, "DP role");

                // Empty header keeps the columns aligned with the View button cell in each row.
                builder3.OpenComponent<MudTh>(80);
                builder3.CloseComponent();
            }));
            // The table calls this template once per item it received, passing the item in as
            // clientservice.
            builder2.AddComponentParameter(81, "RowTemplate", (RenderFragment<ViewClientService.Response>)(clientservice => builder3 =>
            {
                builder3.OpenComponent<MudTd>(82);
                builder3.AddComponentParameter(83, "DataLabel", "Name");
                builder3.AddComponentParameter(84, "Class", "mobile-remove-before-tag justify-center");
                // When ServiceOtherName is set it leads, with ServiceName in brackets: other name
                // Gardening and service name Maintenance render as Gardening (Maintenance).
                // Otherwise only ServiceName is shown.
                builder3.AddAttribute(85, "ChildContent", (RenderFragment)(builder4 =>
                    builder4.AddContent(86, !string.IsNullOrEmpty(clientservice.ServiceOtherName)
                        ? clientservice.ServiceOtherName + " (" + clientservice.ServiceName + ")"
                        : clientservice.ServiceName)));
                builder3.CloseComponent();

                // Category and DP role cells show the enumeration item's Name.
                AddDataCell(builder3, 88, "Category", clientservice.ServiceCategory.Name);
                // Dates use ToShortDateString, so their format follows the current culture; a
                // missing end date shows as Ongoing.
                AddDataCell(builder3, 93, "Start Date", clientservice.StartDate.ToShortDateString());
                AddDataCell(builder3, 98, "End Date",
                    clientservice.EndDate.HasValue ? clientservice.EndDate.Value.ToShortDateString() : "Ongoing");
                AddDataCell(builder3, 103, "DP Role", clientservice.DPRole.Name);

                builder3.OpenComponent<MudTd>(108);
                builder3.AddComponentParameter(109, "Class", "pa-1 mobile-remove-before-tag");
                builder3.AddAttribute(110, "ChildContent", (RenderFragment)(builder4 =>
                {
                    builder4.OpenComponent<FAButton>(111);
                    builder4.AddComponentParameter(112, "Color", Color.Default);
                    builder4.AddComponentParameter(113, "StartIcon", ViewIcon);
                    // The lambda captures this row's item, so each View button opens the dialog
                    // for its own service.
                    builder4.AddComponentParameter(114, "OnClick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenViewClientServiceDialog(clientservice)));
                    builder4.AddAttribute(115, "ChildContent", (RenderFragment)(builder5 => builder5.AddContent(116, "View")));
                    builder4.CloseComponent();
                }));
                builder3.CloseComponent();
            }));
            // Stores the rendered table instance in _table; ReloadTable depends on this having
            // run.
            builder2.AddComponentReferenceCapture(117, value => _table = (FAServerTable<ViewClientService.Response>)value);
            builder2.CloseComponent();

            // Right-aligned footer row that holds the Create button.
            builder2.OpenComponent<MudPaper>(119);
            builder2.AddComponentParameter(120, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
            builder2.AddComponentParameter(121, "Elevation", 0);
            builder2.AddAttribute(122, "ChildContent", (RenderFragment)(builder3 =>
            {
                builder3.OpenComponent<MudItem>(123);
                builder3.AddComponentParameter(124, "xs", 12);
                builder3.AddComponentParameter(125, "md", 3);
                builder3.AddAttribute(126, "ChildContent", (RenderFragment)(builder4 =>
                {
                    // For view-own users the MudItem is still rendered but left empty.
                    if (!_isViewOwn)
                    {
                        builder4.OpenComponent<FAButton>(127);
                        builder4.AddComponentParameter(128, "Color", Color.Success);
                        builder4.AddComponentParameter(129, "StartIcon", AddIcon);
                        builder4.AddComponentParameter(130, "OnClick",
                            EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateClientServiceDialog));
                        builder4.AddAttribute(131, "ChildContent", (RenderFragment)(builder5 => builder5.AddContent(132, "Create")));
                        builder4.CloseComponent();
                    }
                }));
                builder3.CloseComponent();
            }));
            builder2.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses four sequence numbers, sequence to sequence + 3; callers space their calls so these
    /// blocks do not overlap.
    /// </summary>
    private static void AddSelectItem(RenderTreeBuilder builder, int sequence, int value, object content)
    {
        builder.OpenComponent<MudSelectItem<int>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Value", value);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(inner => inner.AddContent(sequence + 3, content)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Takes three sequence numbers, sequence to sequence + 2, and the header calls are spaced four
    /// apart.
    /// </summary>
    private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenComponent<MudTh>(sequence);
        builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(inner => inner.AddContent(sequence + 2, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Takes four sequence numbers, and callers place their calls five apart.
    /// </summary>
    private static void AddDataCell(RenderTreeBuilder builder, int sequence, string dataLabel, string? content)
    {
        builder.OpenComponent<MudTd>(sequence);
        builder.AddComponentParameter(sequence + 1, "DataLabel", dataLabel);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(inner => inner.AddContent(sequence + 3, content)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Passes ClientId and both parent reload callbacks into the create dialog so it can refresh
    /// the parent's services and contracts tables.
    /// </summary>
    public RenderFragment CreateClientServiceDialogContent()
    {
        return builder =>
        {
            builder.OpenComponent<CreateClientServiceDialog>(0);
            builder.AddComponentParameter(2, "ReloadServicesTable", ReloadServicesTable);
            builder.AddComponentParameter(4, "ReloadContractsTable", ReloadContractsTable);
            builder.AddComponentParameter(6, "ClientId", ClientId);
            builder.CloseComponent();
        };
    }

    /// <summary>
    /// The same two callbacks reach the view dialog under the names UpdateClientServicesList and
    /// UpdateContractsList; the selected row is passed as ClientService.
    /// </summary>
    public RenderFragment ViewClientServiceDialogContent(ViewClientService.Response clientService)
    {
        return builder =>
        {
            builder.OpenComponent<ViewClientServiceDialog>(6);
            builder.AddComponentParameter(9, "ClientService", clientService);
            builder.AddComponentParameter(10, "UpdateClientServicesList", ReloadServicesTable);
            builder.AddComponentParameter(11, "UpdateContractsList", ReloadContractsTable);
            builder.CloseComponent();
        };
    }

    /// <summary>
    /// Returns a Create button that is always disabled, with the same icon as the active one and no
    /// click handler.
    /// </summary>
    public RenderFragment DisabledCreateButtonForEmployer()
    {
        return builder =>
        {
            builder.OpenComponent<FAButton>(0);
            builder.AddComponentParameter(2, "Disabled", true);
            builder.AddComponentParameter(4, "Color", Color.Success);
            builder.AddComponentParameter(6, "StartIcon",
                "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(builder2 => { builder2.AddContent(10, "Create"); }));
            builder.CloseComponent();
        };
    }
}
