/*
 * Lets a user pick a scheme to attach to one client from a server-paged, searchable table, then
 * posts that choice. The table calls ServerReload, which builds a filter query from the table
 * state and the current search term and maps the returned count and schemes into table data. The
 * page last loaded is stored and sent with each create request. Submit fills the shared request
 * model, validates it through the edit context, then posts it, turning a BadRequest reply into
 * field messages. On success it shows a notice and invokes the parent's reload callback, and the
 * picker table is reloaded in every case.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using PELDERIX.Library.Validation;
using FluentValidation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Net;
using static PELDERIX.ClientServices.Web.Client.Utils.Extensions.HttpResponseMessageExtensions;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientSchemes.Create
{
    [Authorize(Policy = "IsEnabled")]
    public partial class CreateClientSchemeDialog
    {
        [Inject] private AuthClient authClient { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }

        [Parameter] public EventCallback ReloadTable { get; set; }
        [Parameter] public int ClientId { get; set; }

        private readonly CreateClientSchemeValidator _validator = new();
        private readonly CreateClientScheme.Request _model = new();
        private ValidationMessageStore? _validationErrors;
        private EditContext? _editContext;
        private string searchTerm = "";
        private bool _showTableLoading = true;

        protected override Task OnInitializedAsync()
        {
            _editContext = new EditContext(_model);
            // Because of this hook, the Validate call in Submit runs the FluentValidation rules
            // through ValidateAll.
            _editContext.OnValidationRequested += ValidateAll;

            _validationErrors = new ValidationMessageStore(_editContext);

            return Task.CompletedTask;
        }

        /// <summary>
        /// ReloadCreateTable calls Reload on this, so it must be assigned before a search or submit
        /// happens.
        /// </summary>
        FAServerTable<ViewScheme.Response> table;
        private int? _page;

        private async Task<TableData<ViewScheme.Response>> ServerReload(TableState state)
        {
            _showTableLoading = true;

            string url = $"api/ClientScheme/FilterCreate/V1?clientId={ClientId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}";

            if (!string.IsNullOrEmpty(searchTerm))
            {
                // Escaping stops characters such as spaces or an ampersand in the search text from
                // breaking the query string.
                url += $"&searchTerm={Uri.EscapeDataString(searchTerm)}";
            }

            // The reply is read into the request type, whose TotalCount and Schemes fill the
            // table.
            CreateClientScheme.Request pagedData = await authClient.GetFromJsonAsync<CreateClientScheme.Request>(url);

            _page = state.Page;
            _showTableLoading = false;

            // A null body gives an empty table rather than an exception.
            return pagedData == null
                ? new TableData<ViewScheme.Response> { TotalItems = 0, Items = Enumerable.Empty<ViewScheme.Response>() }
                : new TableData<ViewScheme.Response> { TotalItems = pagedData.TotalCount, Items = pagedData.Schemes };
        }

        /// <summary>
        /// This is async void to fit the event's signature, so no caller awaits it or sees its
        /// exceptions.
        /// </summary>
        private async void ValidateAll(object? sender, ValidationRequestedEventArgs args)
        {
            await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
        }

        private async Task OnSearch(string value)
        {
            searchTerm = value;
            await ReloadCreateTable();
        }

        private async Task<bool> RunValidationAndCreateItem()
        {
            // ClientId is set on the object that Regenerate returns, because that object is what
            // gets posted.
            var model = _model.Regenerate();
            model.ClientId = ClientId;

            HttpResponseMessage response = await authClient.PostAsJsonAsync("api/ClientScheme/Create/V1", model);
            // Only BadRequest counts as failure. Any other status, including server errors, is
            // treated as success.
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // The server's errors replace the message store, and the notify call makes the
                // form redraw them.
                _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();
                return false;
            }
            return true;
        }

        private async Task Submit(int schemeId)
        {
            _model.ClientId = ClientId;
            // A schemeId of 0 fails the validator's NotEqual(0) rule, so nothing is posted.
            _model.SchemeId = schemeId;
            _model.Page = _page;

            var validationResult = _editContext.Validate();

            if (validationResult)
            {
                validationResult = await RunValidationAndCreateItem();
            }

            if (validationResult)
            {
                Snackbar.Add("Scheme successfully added.", MudBlazor.Severity.Success);
                await ReloadTable.InvokeAsync();
                this.StateHasChanged();
            }

            await ReloadCreateTable();
        }

        public Task ReloadCreateTable()
        {
            table.Reload();
            return Task.CompletedTask;
        }
    }

    public class CreateClientSchemeValidator : AbstractFormValidator<CreateClientScheme.Request>
    {
        public CreateClientSchemeValidator()
        {
            // With the Stop cascade, a failed NotNull skips NotEqual, so at most one message is
            // shown.
            RuleFor(x => x.SchemeId)
                .Cascade(CascadeMode.Stop)
                .NotNull().WithMessage("Please select a scheme.")
                .NotEqual(0).WithMessage("Please select a scheme.");
        }
    }
}
