/*
 * Sidebar component that shows one employer passed in as a parameter and opens dialogs to edit or
 * delete it. On initialization it stores the result of the current user service's IsViewOwn in
 * _isViewOwn for the markup. Each dialog is built by placing a content fragment from
 * EditDialogContent or DeleteDialogPopupContent under the "DialogContent" key and showing it
 * through the dialog service as an FADialog.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.Edit;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PELDERIX.Components;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.Enums;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.View;

[Authorize(Policy = "IsEnabled")]
public partial class ViewEmployerSidebar : ComponentBase
{
    #region Services

    [Inject]
    private IDialogService _dialogService { get; set; } = null!;

    [Inject]
    private ICurrentUserService _currentUser { get; set; } = null!;

    [Inject]
    private AuthClient authClient { get; set; } = null!;

    #endregion

    [Parameter]
    public Model.View.ViewEmployer.Response Employer { get; set; } = null!;

    [Parameter]
    public EventCallback GetEmployerDetails { get; set; }

    private bool _isViewOwn = false;

    /// <summary>
    /// Same "(Code) - Name" format as SubSectorDisplayName, but gives an empty string instead of
    /// null.
    /// </summary>
    private string _subSectorToDisplay => Employer.SubSector is not null
        ? $"({Employer.SubSector.Code}) - {Employer.SubSector.Name}"
        : "";

    protected override void OnInitialized()
    {
        _isViewOwn = _currentUser.IsViewOwn();
    }


    private Task OpenEditFormDialog()
    {
        var parameters = new DialogParameters
        {
            { "DialogContent", EditDialogContent() }
        };

        // Show is not awaited, so the method returns at once while the dialog stays open on its
        // own.
        _dialogService.Show<FADialog>("Edit Employer", parameters);

        return Task.CompletedTask;
    }

    private Task OpenAreYouSureDialog()
    {
        // The delete route embeds the employer id. For example, Id 42 gives
        // "api/Employer/Delete/V1/42".
        var parameters = new DialogParameters
        {
            { "DialogContent", DeleteDialogPopupContent($"api/Employer/Delete/V1/{Employer.Id}", "Employers") }
        };

        _dialogService.Show<FADialog>("Are you sure?", parameters);

        return Task.CompletedTask;
    }

    /// <summary>
    /// The company number is inserted into the UK company information URL as given, with no
    /// encoding.
    /// </summary>
    private string CompanyInformationLink(string companyNumber) => $"https://find-and-update.company-information.service.gov.uk/company/{companyNumber}";
}
