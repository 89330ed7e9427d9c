/*
 * Shows the employers related to EmployerId in a server-paged table whose render tree is written
 * by hand. The table calls ServerReloadAsync with its paging and sort state. That method builds a
 * query URI and fetches the page through AuthClient. Each row has a View button that navigates to
 * the related employer and a Remove button that opens a confirmation dialog carrying a delete URI.
 * An Add button opens a create dialog, and it is left out for view-own users. Both dialogs get
 * ReloadTable as their callback, which reloads the table through the reference captured during
 * rendering.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.View;
using PELDERIX.Components;
using PELDERIX.Library.Extensions.CustomMudBlazor.Requests;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http.Json;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.RelatedEmployers.View.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientEmployers
{
    [Authorize(Policy = "IsEnabled")]
    public class RelatedEmployers : ComponentBase
    {
        [Inject] private IDialogService _dialogService { get; set; } = default!;
        [Inject] private AuthClient _authClient { get; set; } = default!;
        [Inject] private NavigationManager _navigationManager { get; set; } = default!;
        [Inject] private ICurrentUserService _currentUser { get; set; } = default!;

        /// <summary>
        /// The value is read at each reload and each time a dialog is built, so every use sees the
        /// value current at that moment.
        /// </summary>
        [Parameter] public int EmployerId { get; set; }

        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree and null until the first render, so
        /// calling ReloadTable before then throws a NullReferenceException.
        /// </summary>
        private FAServerTable<ViewRelatedEmployer.Response> _table = default!;
        /// <summary>
        /// Set once in OnInitialized and used only to decide whether the Add panel is rendered.
        /// </summary>
        private bool _isViewOwn = false;
        /// <summary>
        /// Passed to the table's Loading attribute. It starts true so the first render shows
        /// loading before any data arrives.
        /// </summary>
        private bool _showTableLoading = true;

        protected override void OnInitialized()
        {
            // Evaluated only once, so a change in the current user is not picked up until the
            // component is initialised again.
            _isViewOwn = _currentUser.IsViewOwn();
        }

        /// <summary>
        /// For EmployerId 12 on page 0 sorted ascending by name, this builds
        /// "api/RelatedEmployer/ViewAll/ByEmployer/V1?employerId=12&amp;sortDirection=Ascending&amp;sortLabel=name_field&amp;page=0".
        /// The enum is formatted by its name.
        /// </summary>
        private async Task<TableData<ViewRelatedEmployer.Response>> ServerReloadAsync(TableState state)
        {
            _showTableLoading = true;

            string uri = $"api/RelatedEmployer/ViewAll/ByEmployer/V1?employerId={EmployerId}&sortDirection={state.SortDirection}&sortLabel={state.SortLabel}&page={state.Page}";

            var result = await _authClient.GetFromJsonAsync<ViewAllRelatedEmployers.Response>(uri, false);

            _showTableLoading = false;

            // A null result becomes an empty page with a total of 0, so the table shows no rows
            // instead of failing on a null collection.
            return new TableData<ViewRelatedEmployer.Response>()
            {
                TotalItems = result is null ? 0 : result.TotalCount,
                Items = result is null ? Enumerable.Empty<ViewRelatedEmployer.Response>() : result.RelatedEmployers
            };

        }

        /// <summary>
        /// Wraps the create form as the DialogContent of an FADialog. Show is not awaited, and the
        /// completed task only satisfies the callback signature.
        /// </summary>
        private Task OpenCreateRelatedEmployerDialog()
        {
            var parameters = new DialogParameters
            {
                [nameof(FADialog.DialogContent)] = ViewCreateRelatedEmployer(),
            };

            _dialogService.Show<FADialog>("Create related employer", parameters);
            return Task.CompletedTask;
        }

        private void NavigateTo(int employerId)
        {
            // With forceLoad and replace both false, this is in-app navigation that adds a history
            // entry. For example, an id of 7 goes to "/Employers/7".
            _navigationManager.NavigateTo("/Employers/" + employerId, false, false);
        }

        /// <summary>
        /// Public so the create and delete dialogs can call it through their EventCallback and
        /// refresh the rows after they change data.
        /// </summary>
        public Task ReloadTable()
        {
            _table.Reload();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Sequence numbers are fixed constants so the renderer's diff can match frames across
        /// renders. The table is always emitted, and the Add panel only when _isViewOwn is false.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FAServerTable<ViewRelatedEmployer.Response>>(0);
            builder.AddAttribute(1, "Loading", _showTableLoading);
            builder.AddAttribute(2, "LoadingProgressColor", Color.Transparent);
            builder.AddAttribute(3, "Class", "mb-4");
            // The table calls this delegate to fetch each page, passing its current page and sort
            // state.
            builder.AddAttribute(4, "ServerData", new Func<TableState, Task<TableData<ViewRelatedEmployer.Response>>>(ServerReloadAsync));
            // Four header cells line up with the four row cells: a sortable Name, a plain Company
            // number, and two headers with no text over the View and Remove buttons.
            builder.AddAttribute(5, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(6);
                header.AddAttribute(7, "ChildContent", (RenderFragment)(th =>
                {
                    th.OpenComponent<MudTableSortLabel<ViewRelatedEmployer.Response>>(8);
                    // ServerReloadAsync sends this string as the sortLabel query value when the
                    // user sorts by this column.
                    th.AddAttribute(9, "SortLabel", "name_field");
                    th.AddAttribute(10, "ChildContent", (RenderFragment)(label => label.AddContent(11, "Name")));
                    th.CloseComponent();
                }));
                header.CloseComponent();

                header.OpenComponent<MudTh>(13);
                header.AddAttribute(14, "ChildContent", (RenderFragment)(th => th.AddContent(15, "Company number")));
                header.CloseComponent();

                header.OpenComponent<MudTh>(17);
                header.AddAttribute(18, "Class", "button-column-collapse");
                header.CloseComponent();

                header.OpenComponent<MudTh>(20);
                header.AddAttribute(21, "Class", "icon-only-header");
                header.CloseComponent();
            }));
            // Each row's fragment captures its own employer, so the View and Remove buttons act on
            // that row's RelatedEmployerId.
            builder.AddAttribute(22, "RowTemplate", (RenderFragment<ViewRelatedEmployer.Response>)(employer => row =>
            {
                row.OpenComponent<MudTd>(23);
                row.AddAttribute(24, "DataLabel", "Name");
                row.AddAttribute(25, "Class", "mobile-remove-before-tag justify-center");
                row.AddAttribute(26, "ChildContent", (RenderFragment)(td => td.AddContent(27, employer.RelatedEmployerName)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(29);
                row.AddAttribute(30, "DataLabel", "Company number");
                row.AddAttribute(31, "ChildContent", (RenderFragment)(td => td.AddContent(32, employer.RelatedEmployerCompanyNumber)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(34);
                row.AddAttribute(35, "DataLabel", "View");
                row.AddAttribute(36, "Class", "pa-1 mobile-remove-before-tag");
                row.AddAttribute(37, "ChildContent", (RenderFragment)(td =>
                {
                    td.OpenComponent<FAButton>(38);
                    td.AddAttribute(39, "Color", Color.Default);
                    // StartIcon receives raw SVG markup, which is passed through as a string.
                    td.AddAttribute(40, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>");
                    // Goes to the related employer's page, not to this component's EmployerId.
                    td.AddAttribute(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateTo(employer.RelatedEmployerId)));
                    td.AddAttribute(42, "ChildContent", (RenderFragment)(button => button.AddContent(43, "View")));
                    td.CloseComponent();
                }));
                row.CloseComponent();

                row.OpenComponent<MudTd>(45);
                row.AddAttribute(46, "Class", "pa-1 mobile-remove-before-tag");
                row.AddAttribute(47, "ChildContent", (RenderFragment)(td =>
                {
                    td.OpenComponent<FAButton>(48);
                    td.AddAttribute(49, "Class", "icon-only");
                    td.AddAttribute(50, "Color", Color.Error);
                    td.AddAttribute(51, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13H5v-2h14v2z\"/>");
                    // Only opens the confirmation dialog for this row's id; this component does
                    // not perform the delete itself.
                    td.AddAttribute(52, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAreYouSureFormDialog(employer.RelatedEmployerId)));
                    // AddMarkupContent renders the span as HTML rather than escaped text, so the
                    // button-text class takes effect.
                    td.AddAttribute(53, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(54, "<span class=\"button-text\">Remove</span>")));
                    td.CloseComponent();
                }));
                row.CloseComponent();
            }));
            // The captured instance is what ReloadTable later calls Reload on.
            builder.AddComponentReferenceCapture(55, value => _table = (FAServerTable<ViewRelatedEmployer.Response>)value);
            builder.CloseComponent();

            if (!_isViewOwn)
            {
                builder.OpenComponent<MudPaper>(56);
                builder.AddAttribute(57, "Class", "d-flex justify-end flex-grow-1 gap-4 mt-4");
                builder.AddAttribute(58, "Elevation", 0);
                builder.AddAttribute(59, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudItem>(60);
                    // Full width on extra-small screens, and three of the grid's twelve columns
                    // from md upward.
                    paper.AddAttribute(61, "xs", 12);
                    paper.AddAttribute(62, "md", 3);
                    paper.AddAttribute(63, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<FAButton>(64);
                        item.AddAttribute(65, "Color", Color.Success);
                        item.AddAttribute(66, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                        // Creating the callback with this as its receiver re-renders this
                        // component after the handler runs.
                        item.AddAttribute(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateRelatedEmployerDialog));
                        item.AddAttribute(68, "ChildContent", (RenderFragment)(button => button.AddContent(69, "Add")));
                        item.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// A fresh fragment is built each time the dialog opens, so it carries the current
        /// EmployerId and a callback that reloads this table after a create.
        /// </summary>
        public RenderFragment ViewCreateRelatedEmployer() => builder =>
        {
            builder.OpenComponent<CreateClientRelatedEmployerDialog>(0);
            builder.AddAttribute(1, nameof(CreateClientRelatedEmployerDialog.EmployerId), EmployerId);
            builder.AddAttribute(2, nameof(CreateClientRelatedEmployerDialog.ReloadTable), EventCallback.Factory.Create(this, ReloadTable));
            builder.CloseComponent();
        };

        /// <summary>
        /// For EmployerId 12 and relatedEmployerId 34, the URI is
        /// "api/RelatedEmployer/Delete/V1?employerId=12&amp;relatedEmployerId=34". It is handed to
        /// the confirmation dialog.
        /// </summary>
        private Task OpenAreYouSureFormDialog(int relatedEmployerId)
        {
            var parameters = new DialogParameters
            {
                [nameof(FADialog.DialogContent)] = DeleteDialogPopupContent($"api/RelatedEmployer/Delete/V1?employerId={EmployerId}&relatedEmployerId={relatedEmployerId}")
            };

            _dialogService.Show<FADialog>("Are you sure?", parameters);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Sequence numbers 10 to 12 belong to this fragment's own builder and do not clash with
        /// those in BuildRenderTree.
        /// </summary>
        public RenderFragment DeleteDialogPopupContent(string uri) => builder =>
        {
            builder.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(10);
            builder.AddAttribute(11, nameof(ConfirmationDeleteDialog.ConfirmationDeleteDialog.Uri), uri);
            // ReloadTable is passed so the table refreshes once the confirmation dialog invokes
            // its callback.
            builder.AddAttribute(12, nameof(ConfirmationDeleteDialog.ConfirmationDeleteDialog.EventCallback), EventCallback.Factory.Create(this, ReloadTable));
            builder.CloseComponent();

        };
    }
}
