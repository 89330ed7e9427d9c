/*
 * Shows a paged, server-side table of audit log entries for one record, property and table.
 * FAServerTable calls ServerReload whenever it needs a page and passes its TableState; the method
 * queries the audit ViewAll endpoint and turns the response into TableData. Each row shows the
 * action name, the value, the doer's full name and the date. A reference to the table is captured
 * during rendering so that ReloadTable can force a new fetch later.
 */
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.AuditTrail.Model.ViewAll;
using PELDERIX.Components;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.AuditTrail
{
    [Authorize(Policy = "IsEnabled")]
    public class AuditTrail : ComponentBase
    {
        /// <summary>
        /// Starts as true so the first render shows the loading state until the first page arrives.
        /// </summary>
        private bool _showTableLoading = true;
        [Inject] AuthClient authClient { get; set; } = default!;

        [Parameter] public int RecordId { get; set; }
        [Parameter] public string? PropertyName { get; set; }
        [Parameter] public string? TableName { get; set; }
        private FAServerTable<ViewLog.Response>? table; // ServerTable object for this component

        /// <summary>
        /// Example: RecordId 12, PropertyName "Email", TableName "Clients", page 0 and pageSize 10
        /// produce
        /// api/Audit/ViewAll/V1/?recordId=12&amp;propertyName=Email&amp;tableName=Clients&amp;page=0&amp;pageSize=10.
        /// </summary>
        private async Task<TableData<ViewLog.Response>> ServerReload(TableState state)
        {
            _showTableLoading = true;

            var uri = $"api/Audit/ViewAll/V1/" +
                $"?recordId={RecordId}" +
                $"&propertyName={PropertyName}" +
                $"&tableName={TableName}" +
                $"&page={state.Page}" +
                $"&pageSize={state.PageSize}";

            var logs = await authClient.GetFromJsonAsync<ViewAllLogs.Response>(uri); // Call to retrieve a list of logs from the server.
            _showTableLoading = false;
            // TotalCount drives the pager, while the newest-first ordering by When applies only to
            // the entries in this page.
            return new TableData<ViewLog.Response>() { TotalItems = logs.TotalCount, Items = logs.Logs.OrderByDescending(x => x.When) };
        }

        public Task ReloadTable()
        {
            // Precondition: table is set only once the first render has captured it, so calling
            // this earlier throws a NullReferenceException.
            table!.Reload(); // Refresh the table
            return Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FAServerTable<ViewLog.Response>>(0);
            builder.AddComponentParameter(1, "Loading", _showTableLoading);
            builder.AddComponentParameter(2, "LoadingProgressColor", Color.Transparent);
            // The table owns the paging state and invokes this delegate itself; this component
            // never calls ServerReload directly.
            builder.AddComponentParameter(3, "ServerData", new Func<TableState, Task<TableData<ViewLog.Response>>>(ServerReload));
            builder.AddComponentParameter(4, "HeaderContent", (RenderFragment)(headerContent =>
            {
                headerContent.OpenComponent<MudTh>(5);
                headerContent.AddAttribute(6, "ChildContent", (RenderFragment)(thContent => thContent.AddContent(7, "Action")));
                headerContent.CloseComponent();

                headerContent.OpenComponent<MudTh>(8);
                headerContent.AddAttribute(9, "ChildContent", (RenderFragment)(thContent => thContent.AddContent(10, "Value")));
                headerContent.CloseComponent();

                headerContent.OpenComponent<MudTh>(11);
                headerContent.AddAttribute(12, "ChildContent", (RenderFragment)(thContent => thContent.AddContent(13, "By")));
                headerContent.CloseComponent();

                headerContent.OpenComponent<MudTh>(14);
                headerContent.AddAttribute(15, "ChildContent", (RenderFragment)(thContent => thContent.AddContent(16, "When")));
                headerContent.CloseComponent();
            }));
            builder.AddComponentParameter(17, "RowTemplate", (RenderFragment<ViewLog.Response>)(log => rowContent =>
            {
                rowContent.OpenComponent<MudTd>(18);
                rowContent.AddComponentParameter(19, "DataLabel", "Action");
                rowContent.AddAttribute(20, "ChildContent", (RenderFragment)(tdContent => tdContent.AddContent(21, log.Action.Name)));
                rowContent.CloseComponent();

                rowContent.OpenComponent<MudTd>(22);
                rowContent.AddComponentParameter(23, "DataLabel", "Value");
                rowContent.AddAttribute(24, "ChildContent", (RenderFragment)(tdContent => tdContent.AddContent(25, log.Value)));
                rowContent.CloseComponent();

                rowContent.OpenComponent<MudTd>(26);
                rowContent.AddComponentParameter(27, "DataLabel", "By");
                rowContent.AddAttribute(28, "ChildContent", (RenderFragment)(tdContent =>
                {
                    // The doer's name is written as three content frames: first name, a space,
                    // then surname.
                    tdContent.AddContent(29, log.Doer.Firstname);
                    tdContent.AddContent(30, " ");
                    tdContent.AddContent(31, log.Doer.Surname);
                }));
                rowContent.CloseComponent();

                rowContent.OpenComponent<MudTd>(32);
                rowContent.AddComponentParameter(33, "DataLabel", "When");
                // ToShortDateString follows the current culture and drops the time of day.
                rowContent.AddAttribute(34, "ChildContent", (RenderFragment)(tdContent => tdContent.AddContent(35, log.When.ToShortDateString())));
                rowContent.CloseComponent();
            }));
            // Runs once the table component exists and gives ReloadTable its target.
            builder.AddComponentReferenceCapture(36, component => table = (FAServerTable<ViewLog.Response>)component);
            builder.CloseComponent();
        }
    }
}
