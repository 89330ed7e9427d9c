/*
 * A Blazor dialog that loads a prefilled create-service request for one client, lets the user
 * choose a contract, start date, service, frequency, contact list and DP role, and posts the
 * result back to the API. OnInitializedAsync fetches the model and attaches an EditContext whose
 * whole-form and per-field validation both go through FrontEndValidation. SubmitAsync runs
 * client-side validation first, then the POST, and turns a BadRequest reply into field messages.
 * On success it refreshes the parent tables, closes the dialog and shows a snackbar. A nested
 * contract-upload dialog reports its new contract back through SetNewContractAsync.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientContracts.Model.ViewAllByClient;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Create;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Contract.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Create.Model;
using PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Components.Management.Services.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using PELDERIX.ClientServices.Web.Client.Utils.Extensions;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Validation;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ClientServices.Create;

[Authorize(Policy = "IsEnabled")]
public class CreateClientServiceDialog : ComponentBase
{
    /// <summary>
    /// One validator instance serves both the whole-form run and the single-field runs.
    /// </summary>
    private readonly CreateClientServiceValidator _validator = new();
    /// <summary>
    /// Attached to _editContext when it is created. RunValidationAndCreateItemAsync replaces it
    /// with the store built from the server's validation errors.
    /// </summary>
    private ValidationMessageStore? _validationErrors;
    private EditContext? _editContext;
    /// <summary>
    /// Stays null until the initial GET succeeds. BuildRenderTree checks this field to decide
    /// between the loading indicator and the form.
    /// </summary>
    private CreateClientService.Request _model = default!;
    [Inject] private HttpClients.AuthClient _authClient { get; set; } = default!;
    [Inject] private ISnackbar _snackbar { get; set; } = default!;
    [Inject] private IDialogService _dialogService { get; set; } = default!;
    [Parameter] public EventCallback ReloadServicesTable { get; set; }
    [Parameter] public EventCallback ReloadContractsTable { get; set; }
    /// <summary>
    /// Cascaded from the hosting dialog and closed after a successful create.
    /// </summary>
    [CascadingParameter] private MudDialogInstance? _mudDialog { get; set; } = default!;
    [Parameter] public int ClientId { get; set; }
    /// <summary>
    /// Starts as the contracts shipped with the initial model. SetNewContractAsync later replaces
    /// it with a fresh list of at most 50 contracts.
    /// </summary>
    private IEnumerable<ViewContract.Response>? _contracts { get; set; } = default!;
    /// <summary>
    /// Follows the IsOther flag of the currently selected service and controls whether the extra
    /// name field is rendered.
    /// </summary>
    private bool _showOtherServiceName = false;
    /// <summary>
    /// Display text for the selected contract's date, used only as the placeholder of the disabled
    /// date picker.
    /// </summary>
    private string _contractStartDate = default!;
    /// <summary>
    /// When true, the start date picker is disabled and SubmitAsync copies the contract's date into
    /// StartDate.
    /// </summary>
    private bool _useContractStartDate = false;

    protected override async Task OnInitializedAsync()
    {
        // The server returns a request object already filled with the lists the form needs:
        // contracts, services, frequency types, contact lists and roles.
        HttpResponseMessage matchResponse =
            await _authClient.GetAsync($"api/ClientService/Create/V1/{ClientId}");
        // On a non-success status nothing is assigned, so _model stays null and the dialog keeps
        // showing the loading indicator.
        if (matchResponse.IsSuccessStatusCode)
        {
            var model = await matchResponse.Content.ReadFromJsonAsync<CreateClientService.Request>();
            _model = model;
            // The start date defaults to the current local time, overwriting any value sent by the
            // server.
            _model.StartDate = DateTime.Now;
            _editContext = new EditContext(_model);
            // Validate() raises OnValidationRequested, which runs the whole-model check. Each
            // field edit raises OnFieldChanged, which checks only that field.
            _editContext.OnValidationRequested += ValidateAllAsync;
            _editContext.OnFieldChanged += ValidateTheCurrentFieldAsync;
            // Created after the context so the store is bound to it and its messages show in the
            // form.
            _validationErrors = new ValidationMessageStore(_editContext);
            _contracts = _model.Contracts;
        }
    }

    /// <summary>
    /// These handlers must match the void event signatures, so they are async void.
    /// </summary>
    private async void ValidateAllAsync(object? sender,
        ValidationRequestedEventArgs args)
    {
        await FrontEndValidation.Run(_validationErrors!, _validator, _model, _editContext!);
    }

    private async void ValidateTheCurrentFieldAsync(object? sender, FieldChangedEventArgs args)
    {
        // Only the field named in the event is revalidated, which keeps messages on other fields
        // as they are.
        await FrontEndValidation.RunForProperty(_validationErrors!, _validator, _model, _editContext!,
            args.FieldIdentifier);
    }

    private async Task<bool> RunValidationAndCreateItemAsync()
    {
        var request = _model.Regenerate();
        // ClientId comes from the component parameter, not from the form.
        request.ClientId = ClientId;
        HttpResponseMessage response = await _authClient.PostAsJsonAsync("api/ClientService/Create/V1", request);

        // Only BadRequest is handled as a failure. Every other status, including server errors,
        // falls through and returns true.
        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
        {
            // The server's errors are mapped onto the model's fields. NotifyValidationStateChanged
            // makes the form re-render with those messages.
            _validationErrors = await response.GetValidationErrorsAsync(_editContext!, _model);
            _editContext!.NotifyValidationStateChanged();
            return false;
        }

        return true;
    }

    private Task ToggleSelectedService(int serviceId)
    {
        // Keeps the category select in step with the chosen service. serviceId must exist in
        // _model.Services, or the property access fails on the null lookup result.
        var serviceCategoryId = _model.Services.FirstOrDefault(i => i.Id == serviceId).ServiceCategoryId;
        _model.ServiceCategoryId = serviceCategoryId;
        _model.ServiceId = serviceId;
        // The free-text "other" field appears only for services flagged IsOther.
        _showOtherServiceName = _model.Services.FirstOrDefault(x => x.Id == serviceId).IsOther;
        return Task.CompletedTask;
    }

    private Task ResetAvailableServices(int serviceCategoryId)
    {
        _model.ServiceCategoryId = serviceCategoryId;
        // Resetting the service to 0 selects the disabled "Please select" entry, so a service from
        // the old category cannot remain selected.
        _model.ServiceId = 0;
        return Task.CompletedTask;
    }

    private async Task SubmitAsync()
    {
        // The contract date is copied before validation so the validator sees the final StartDate.
        // If no contract matches ContractId, StartDate becomes null.
        if (_useContractStartDate == true)
        {
            _model.StartDate = _contracts.SingleOrDefault(x => x.Id == _model.ContractId)?.DateOfContract;
        }
        // Raises OnValidationRequested, so ValidateAllAsync runs against the store.
        var isValid = _editContext!.Validate();

        if (isValid)
        {
            // The server round trip happens only when the client-side check passes. Its result
            // decides the success branch below.
            isValid = await RunValidationAndCreateItemAsync();
        }

        if (isValid)
        {
            // Both parent tables are refreshed before the dialog closes.
            await ReloadContractsTable.InvokeAsync();
            await ReloadServicesTable.InvokeAsync();
            _mudDialog!.Close();
            _snackbar.Add("Service successfully created.", Severity.Success);
        }
    }

    private Task OpenCreateContractDialog()
    {
        // The generic FADialog receives a render fragment as its content.
        // CreateContractDialogContent wires the callbacks that bring the new contract back here.
        DialogParameters parameters = new() { ["DialogContent"] = CreateContractDialogContent() };
        _dialogService.Show<FADialog>("Upload contract", parameters);
        return Task.CompletedTask;
    }

    private Task SelectedContract(int contractId)
    {
        _model.ContractId = contractId;
        // Called without await. UpdateContractStartDate finishes synchronously, so the date text
        // is updated before the method returns.
        UpdateContractStartDate(contractId);
        return Task.CompletedTask;
    }

    private Task UpdateContractStartDate(int contractId)
    {
        // Formats the date as two-digit day, month and four-digit year separated by slashes, or
        // uses the fallback text when the contract has no date. contractId must exist in
        // _contracts, because the lookup result is dereferenced directly.
        _contractStartDate = _contracts.SingleOrDefault(x => x.Id == contractId).DateOfContract is not null ? _contracts.SingleOrDefault(x => x.Id == contractId).DateOfContract.Value.ToString("dd/MM/yyyy") : "No date available.";
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Invoked by the nested contract dialog after an upload. It selects the new contract and
    /// reloads the client's contracts, first 50 only, so the new one can appear in the select.
    /// </summary>
    public async Task SetNewContractAsync(int contractId)
    {
        _model.ContractId = contractId;

        var url = $"api/Contract/ViewAllByClient/V1?clientId={ClientId}&pageSize=50";
        ViewAllContractsByClient.Response? matchResponse =
            await _authClient.GetFromJsonAsync<ViewAllContractsByClient.Response>(url);

        // On a null response the old list is kept, and the date lookup below then needs the new id
        // to be in that old list.
        if (matchResponse is not null)
        {
            _contracts = matchResponse.Contracts;
        }
        await UpdateContractStartDate(contractId);
        // Requests a re-render so the contract select and the date placeholder show the new
        // values.
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // While the model is missing, only the loading component is rendered.
        if (_model is null)
        {
            builder.OpenComponent<Loading>(0);
            builder.CloseComponent();
            return;
        }

        // The form and the Create button sit in separate grids. The button is outside the
        // EditForm, so it calls SubmitAsync directly, and submitting the form reaches the same
        // method.
        builder.OpenComponent<MudGrid>(1);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(0);
            grid.AddComponentParameter(1, "xs", 12);
            grid.AddComponentParameter(2, "sm", 12);
            grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<EditForm>(0);
                item.AddComponentParameter(1, "EditContext", _editContext);
                item.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
                // The context argument is ignored. The BuildFormContent method group itself is
                // used as the render fragment.
                item.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(0);
            grid.AddComponentParameter(1, "xs", 12);
            grid.AddComponentParameter(2, "sm", 12);
            grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<FAButton>(0);
                item.AddComponentParameter(1, "Color", Color.Success);
                item.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                item.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Create")));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Fields are emitted in a fixed order with hard-coded sequence numbers. Each helper opens its
    /// own region, so numbering inside a helper restarts at 0 without clashing with these numbers.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder form)
    {
        form.OpenComponent<MudGrid>(0);
        form.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(0);
            grid.AddComponentParameter(1, "xs", 12);
            grid.AddComponentParameter(2, "md", 8);
            grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
                AddSelect(item, 0, () => _model.ContractId, _model.ContractId, "Contracts",
                    EventCallback.Factory.Create<int>(this, SelectedContract),
                    options =>
                    {
                        // Value 0 is a disabled placeholder, so a model value of 0 means "nothing
                        // chosen".
                        AddSelectItem(options, 0, 0, "Please select", disabled: true);
                        foreach (var contract in _contracts!)
                        {
                            AddSelectItem(options, 1, contract.Id, contract.Filename);
                        }
                    })));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(4);
            grid.AddComponentParameter(5, "xs", 12);
            grid.AddComponentParameter(6, "md", 4);
            grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<FAButton>(0);
                item.AddComponentParameter(1, "Class", "mt-4");
                item.AddComponentParameter(2, "Color", Color.Success);
                // The icon is passed as inline SVG markup.
                item.AddComponentParameter(3, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>");
                item.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateContractDialog));
                item.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Upload Contract")));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        form.CloseComponent();

        // The checkbox is bound to a component field, not to a model property, so toggling it does
        // not change the request by itself.
        form.OpenComponent<FACheckBox<bool>>(2);
        form.AddComponentParameter(3, "For", (Expression<Func<bool>>)(() => _useContractStartDate));
        form.AddComponentParameter(4, "Value", _useContractStartDate);
        form.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _useContractStartDate = value));
        form.AddAttribute(6, "ChildContent", (RenderFragment)(label =>
        {
            label.OpenComponent<MudText>(0);
            label.AddComponentParameter(1, "Class", "form-label");
            label.AddComponentParameter(2, "Typo", Typo.body1);
            label.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Use date of contract as start date")));
            label.CloseComponent();
        }));
        form.CloseComponent();

        // When the checkbox is on, the picker is read-only and shows only the contract date text.
        // The real value is copied into StartDate at submit.
        if (_useContractStartDate)
        {
            form.OpenComponent<FADatePicker>(7);
            form.AddComponentParameter(8, "Disabled", true);
            form.AddComponentParameter(9, "PickerVariant", PickerVariant.Static);
            form.AddComponentParameter(10, "StyleVariant", FAVariant.Primary);
            form.AddComponentParameter(11, "Placeholder", _contractStartDate);
            form.AddComponentParameter(12, "Label", "Start date");
            form.CloseComponent();
        }
        else
        {
            // Otherwise the picker edits _model.StartDate directly, and its For expression links
            // validation messages to that property.
            form.OpenComponent<FADatePicker>(13);
            form.AddComponentParameter(14, "PickerVariant", PickerVariant.Static);
            form.AddComponentParameter(15, "StyleVariant", FAVariant.Primary);
            form.AddComponentParameter(16, "For", (Expression<Func<DateTime?>>)(() => _model.StartDate));
            form.AddComponentParameter(17, "Label", "Start date");
            form.AddComponentParameter(18, "Date", _model.StartDate);
            form.AddComponentParameter(19, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => _model.StartDate = value));
            form.CloseComponent();
        }

        // Categories come from the ServiceCategory enumeration. Changing the category routes
        // through ResetAvailableServices, which clears the service.
        AddSelect(form, 20, () => _model.ServiceCategoryId, _model.ServiceCategoryId, "Service category",
            EventCallback.Factory.Create<int>(this, ResetAvailableServices),
            options =>
            {
                AddSelectItem(options, 0, 0, "Please select", disabled: true);
                foreach (var category in Enumeration.GetAll<ServiceCategory>())
                {
                    AddSelectItem(options, 1, category.Value, category.ToString());
                }
            });

        AddSelect(form, 21, () => _model.ServiceId, _model.ServiceId, "Service",
            EventCallback.Factory.Create<int>(this, ToggleSelectedService),
            options =>
            {
                AddSelectItem(options, 0, 0, "Please select", disabled: true);
                // Category 0 shows every service. Otherwise only services whose ServiceCategoryId
                // matches are shown, so with category 3 selected, services from other categories
                // are hidden.
                foreach (var service in _model.Services.Where(i => _model.ServiceCategoryId == 0 || i.ServiceCategoryId == _model.ServiceCategoryId))
                {
                    // IsOther services get their category name appended in parentheses, so "Other"
                    // in a category named X is listed as "Other (X)".
                    var name = service.IsOther
                        ? service.Name + " (" + Enumeration.FromValue<ServiceCategory>(service.ServiceCategoryId).Name + ")"
                        : service.Name;
                    AddSelectItem(options, 1, service.Id, name);
                }
            });

        if (_showOtherServiceName)
        {
            // Rendered only while the selected service is flagged IsOther.
            AddTextField(form, 22, () => _model.ServiceOtherName, "Other service details", _model.ServiceOtherName,
                EventCallback.Factory.Create<string>(this, value => _model.ServiceOtherName = value));
        }

        form.OpenComponent<MudGrid>(23);
        form.AddAttribute(24, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(0);
            grid.AddComponentParameter(1, "xs", 12);
            grid.AddComponentParameter(2, "md", 6);
            grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
                AddTextField(item, 0, () => _model.Frequency, "Frequency", _model.Frequency,
                    EventCallback.Factory.Create<int>(this, value => _model.Frequency = value))));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(4);
            grid.AddComponentParameter(5, "xs", 12);
            grid.AddComponentParameter(6, "md", 6);
            grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                AddSelect(item, 0, () => _model.ServiceFrequencyTypeId, _model.ServiceFrequencyTypeId, "",
                    EventCallback.Factory.Create<int>(this, value => _model.ServiceFrequencyTypeId = value),
                    options =>
                    {
                        foreach (var frequencyType in _model.ServiceFrequencyTypes)
                        {
                            AddSelectItem(options, 0, frequencyType.Value, frequencyType.Name);
                        }
                    })));
            grid.CloseComponent();
        }));
        form.CloseComponent();

        AddSelect(form, 25, () => _model.ContactListId, _model.ContactListId, "Contact list",
            EventCallback.Factory.Create<int>(this, value => _model.ContactListId = value),
            options =>
            {
                AddSelectItem(options, 0, 0, "Please select", disabled: true);
                foreach (var contactList in _model.ContactLists)
                {
                    AddSelectItem(options, 1, contactList.Id, contactList.Name);
                }
            });

        AddSelect(form, 26, () => _model.DPRoleId, _model.DPRoleId, "DP Role",
            EventCallback.Factory.Create<int>(this, value => _model.DPRoleId = value),
            options =>
            {
                AddSelectItem(options, 0, 0, "Please select", disabled: true);
                foreach (var role in _model.DPRoles)
                {
                    AddSelectItem(options, 1, role.Value, role.Name);
                }
            });
    }

    /// <summary>
    /// Wraps an int select in its own region so several selects can be emitted with independent
    /// child sequence numbers. The For expression ties validation messages to the bound field.
    /// </summary>
    private static void AddSelect(RenderTreeBuilder builder, int sequence, Expression<Func<int>> field, int value,
        string label, EventCallback<int> valueChanged, RenderFragment options)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FASelect<int>>(0);
        builder.AddComponentParameter(1, "StyleVariant", FAVariant.Primary);
        builder.AddComponentParameter(2, "For", field);
        builder.AddComponentParameter(3, "Value", value);
        builder.AddComponentParameter(4, "Label", label);
        builder.AddComponentParameter(5, "ValueChanged", valueChanged);
        builder.AddAttribute(6, "ChildContent", options);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AddSelectItem(RenderTreeBuilder builder, int sequence, int value, string text,
        bool disabled = false)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudSelectItem<int>>(0);
        builder.AddComponentParameter(1, "Value", value);
        // The Disabled parameter is added only when requested, so the component's own default
        // applies otherwise.
        if (disabled)
        {
            builder.AddComponentParameter(2, "Disabled", true);
        }
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// T is inferred from the field expression, so the same helper renders string and int fields.
    /// </summary>
    private static void AddTextField<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field,
        string label, T value, EventCallback<T> valueChanged)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FATextField<T>>(0);
        builder.AddComponentParameter(1, "StyleVariant", FAVariant.Primary);
        builder.AddComponentParameter(2, "For", field);
        builder.AddComponentParameter(3, "Label", label);
        builder.AddComponentParameter(4, "Value", value);
        builder.AddComponentParameter(5, "ValueChanged", valueChanged);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds the content of the nested upload dialog. The parent's reload callback is passed
    /// through, SetNewContract routes to SetNewContractAsync, and the current ClientId is passed
    /// along.
    /// </summary>
    public RenderFragment CreateContractDialogContent() => builder =>
    {
        builder.OpenComponent<CreateContractDialog>(0);
        // Wraps the existing callback with this component as receiver before passing it to the
        // child.
        builder.AddAttribute(1, nameof(ReloadContractsTable),
            EventCallback.Factory.Create(this, ReloadContractsTable));
        builder.AddAttribute(2, nameof(CreateContractDialog.SetNewContract),
            EventCallback.Factory.Create<int>(this, SetNewContractAsync));
        builder.AddAttribute(3, nameof(CreateContractDialog.ClientId),
            ClientId);
        builder.CloseComponent();
    };
}
