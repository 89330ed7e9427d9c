/*
 * Dialog component that lists the employers that can be added to a scheme in a server-paged table,
 * and posts a create request when one is chosen. The table loads each page through
 * ServerReloadAsync, which builds a query from the table state, the SchemeId parameter and the
 * current search term, and records the page index. SubmitAsync fills the shared request model,
 * runs the edit context's validation and then posts. If the server replies 400, its errors are
 * mapped back onto the form. The parent is notified through ReloadTable after a successful add,
 * and the selectable table is re-fetched after every submit.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Employers.EmployerSchemes.View.Model.View;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using static PELDERIX.ClientServices.Web.Client.Utils.Extensions.HttpResponseMessageExtensions;
using PELDERIX.Library.Validation;
using FluentValidation;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using System.Net.Http.Json;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.Employers
{    
    [Authorize(Policy = "IsEnabled")]
    public partial class CreateEmployerSchemeDialog : ComponentBase
    {
        [Inject]
        private AuthClient _authClient { get; set; } = null!;

        [Inject]
        private ISnackbar _snackbar { get; set; } = null!;

        [Parameter]
        public EventCallback ReloadTable { get; set; }
        [Parameter]
        public int SchemeId { get; set; }

        /// <summary>
        /// _model is the single request object shared by the edit context, the validator and the
        /// submit path, and each submit overwrites its fields.
        /// </summary>
        private readonly CreateEmployerSchemeValidator _validator = new();
        private readonly CreateEmployerScheme.Request _model = new();
        private ValidationMessageStore _validationErrors = null!;
        private EditContext _editContext = null!;
        private FAServerTable<ViewEmployerScheme.Response> _table = null!;
        private string _searchTerm = "";
        private bool _showTableLoading = true;
        /// <summary>
        /// Page index of the most recent table load, sent with each create request; null until the
        /// table has loaded once.
        /// </summary>
        private int? _page;

        protected override Task OnInitializedAsync()
        {
            _editContext = new EditContext(_model);
            // Hooking this event makes every _editContext.Validate() call run the validator rules
            // through FrontEndValidation.
            _editContext.OnValidationRequested += ValidateAllAsync;
            _validationErrors = new ValidationMessageStore(_editContext);

            return Task.CompletedTask;
        }

        private async Task<TableData<ViewEmployerScheme.Response>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;

            // Example: SchemeId 7 on page 2 with size 10 gives
            // ...?schemeId=7&page=2&pageSize=10&sortDirection=...&sortLabel=..., with the sort
            // values inserted as they are.
            var url = $"api/EmployerScheme/FilterSchemeCreate/V1?schemeId={SchemeId}&page={state.Page}&pageSize={state.PageSize}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}";

            // An empty term adds no parameter; otherwise the term is percent-escaped, so "a b"
            // becomes searchTerm=a%20b.
            if (!string.IsNullOrEmpty(_searchTerm)) url += $"&searchTerm={Uri.EscapeDataString(_searchTerm)}";

            var data = await _authClient.GetFromJsonAsync<CreateEmployerScheme.Request>(url);
            _page = state.Page;
            
            _showTableLoading = false;

            // A null body gives an empty table with a zero total, so the grid shows no rows
            // instead of failing.
            return data == null ? new TableData<ViewEmployerScheme.Response> { TotalItems = 0, Items = Enumerable.Empty<ViewEmployerScheme.Response>() } : new TableData<ViewEmployerScheme.Response>() { TotalItems = data.TotalCount, Items = data.Employers };
        }

        private async void ValidateAllAsync(object? sender, ValidationRequestedEventArgs args)
        {
            await FrontEndValidation.Run(_validationErrors, _validator, _model, _editContext);
        }

        private void OnSearch(string value)
        {
            _searchTerm = value;
            ReloadCreateTable();
        }

        private async Task<bool> RunValidationAndCreateItemAsync()
        {
            var request = _model.Regenerate();
            request.SchemeId = SchemeId;
            HttpResponseMessage response = await _authClient.PostAsJsonAsync("api/EmployerScheme/Create/V1", request);

            // A 400 reply counts as a server-side validation failure: its errors are loaded into a
            // store for this edit context, and the form is told to redraw its messages.
            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                _validationErrors = await response.GetValidationErrorsAsync(_editContext, _model);
                _editContext.NotifyValidationStateChanged();

                return false;
            }

            return true;
        }

        private async Task SubmitAsync(int employerId)
        {
            // The ids are set before Validate so the NotEmpty rules see them; an employerId of 0
            // fails its rule and nothing is posted.
            _model.SchemeId = SchemeId;
            _model.EmployerId = employerId;
            _model.Page = _page;
            var isValid = _editContext.Validate();

            if (isValid)
                isValid = await RunValidationAndCreateItemAsync();

            if (isValid)
            {
                _snackbar.Add("Employer successfully added.", MudBlazor.Severity.Success);
                await ReloadTable.InvokeAsync();
                StateHasChanged();
            }

            // Runs whether or not the add succeeded, so the selectable list is fetched again with
            // the current search term.
            ReloadCreateTable();
        }

        public void ReloadCreateTable()
        {
            _table.Reload();
        }
    }

    /// <summary>
    /// Client-side rules checked before posting; on these int fields NotEmpty rejects the default
    /// value 0.
    /// </summary>
    public class CreateEmployerSchemeValidator : AbstractFormValidator<CreateEmployerScheme.Request>
    {
        public CreateEmployerSchemeValidator()
        {
            RuleFor(x => x.SchemeId).NotEmpty().WithMessage("Scheme cannot be empty.");
            RuleFor(x => x.EmployerId).NotEmpty().WithMessage("Employer cannot be empty.");
        }
    }
}
