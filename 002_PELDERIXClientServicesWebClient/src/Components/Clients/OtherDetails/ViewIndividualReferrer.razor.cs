/*
 * Renders an individual referrer's read-only details as two MudBlazor grids, built directly with a
 * RenderTreeBuilder. The first grid is a header row with a button that opens the contact's page.
 * The second holds name, email, phones, address, notes and linked employers. BuildRenderTree draws
 * everything from the _model parameter and shows the Loading component until that parameter is
 * set. Small helpers emit the repeated MudText, MudLink, button and grid-item frames. Navigation
 * buttons go through the injected NavigationManager to contact or employer pages by id.
 */
using System;
using System.Linq;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.OtherDetails;

[Authorize(Policy = "IsEnabled")]
public class ViewIndividualReferrer : ComponentBase
{
    /// <summary>
    /// SVG markup passed as the StartIcon of every navigation button that AddNavigationButton
    /// builds.
    /// </summary>
    private const string NavigationIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>";

    [Parameter]
    public ViewContact.Response _model { get; set; }
    [Inject]
    NavigationManager _navigationManager { get; set; }

    /// <summary>
    /// Builds a relative route from the id, so contact 42 goes to /Contacts/42; NavigateToEmployer
    /// does the same under /Employers.
    /// </summary>
    void NavigateToContact(int contactId)
    {
        _navigationManager.NavigateTo($"/Contacts/{contactId}");
    }

    void NavigateToEmployer(int employerId)
    {
        _navigationManager.NavigateTo($"/Employers/{employerId}");
    }

    /// <summary>
    /// Emits a MudText with the given typography and text; the Class parameter is only passed when
    /// cssClass is non-null.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string text, string cssClass = null)
    {
        // The region gives the inner frames their own sequence space, so callers can number each
        // helper call 0, 1, 2 and so on without clashing with the fixed 0 to 3 used inside.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        if (cssClass != null)
        {
            builder.AddComponentParameter(2, "Class", cssClass);
        }
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AddLink(RenderTreeBuilder builder, int sequence, string href, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudLink>(0);
        builder.AddComponentParameter(1, "Href", href);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// This helper is an instance method because EventCallback.Factory.Create takes this component
    /// as the receiver, so the component re-renders after the click handler runs.
    /// </summary>
    private void AddNavigationButton(RenderTreeBuilder builder, int sequence, string text, Action onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FAButton>(0);
        builder.AddComponentParameter(1, "Color", Color.Default);
        builder.AddComponentParameter(2, "StartIcon", NavigationIcon);
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Opens a MudItem that spans 12 columns on extra-small screens, and md columns from the medium
    /// breakpoint when md is given. It uses sequence to sequence+2 and leaves the item open, so the
    /// caller must add ChildContent at sequence+3 and then close it. For example, OpenItem(grid, 4,
    /// 4) uses 4, 5 and 6, and the caller adds content at 7.
    /// </summary>
    private static void OpenItem(RenderTreeBuilder builder, int sequence, int? md)
    {
        builder.OpenComponent<MudItem>(sequence);
        builder.AddComponentParameter(sequence + 1, "xs", 12);
        if (md.HasValue)
        {
            builder.AddComponentParameter(sequence + 2, "md", md.Value);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // _model stays null until the parent supplies it, so the Loading component stands in until
        // then.
        if (_model != null)
        {
            __builder.OpenComponent<MudGrid>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
            {
                // Header row: an 8-column title beside a 4-column button that opens this
                // referrer's contact page.
                OpenItem(grid, 0, 8);
                grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(0);
                    item.AddComponentParameter(1, "Typo", Typo.subtitle1);
                    item.AddComponentParameter(2, "Color", Color.Secondary);
                    item.AddComponentParameter(3, "Class", "border-b-2 border-solid mud-border-secondary pb-2");
                    item.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "<b>Individual referrer information</b>")));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                OpenItem(grid, 4, 4);
                // The lambda reads _model.Id when the button is clicked, not when it is rendered.
                grid.AddAttribute(7, "ChildContent", (RenderFragment)(item => AddNavigationButton(item, 0, "View Contact", () => NavigateToContact(_model.Id))));
                grid.CloseComponent();
            }));
            __builder.CloseComponent();

            __builder.OpenComponent<MudGrid>(2);
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
            {
                // Each optional block below keeps its own fixed sequence range (8, 12, 16). This
                // lets the diff match the same frames whether or not earlier blocks render.
                OpenItem(grid, 0, 4);
                grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
                {
                    AddText(item, 0, Typo.h6, "Name:");
                    AddText(item, 1, Typo.body1, $"{_model.Firstname} {_model.Surname}");
                    AddText(item, 2, Typo.h6, "Email:", "pt-2");
                    AddLink(item, 3, $"mailto:{_model.Email}", _model.Email);
                }));
                grid.CloseComponent();

                OpenItem(grid, 4, 4);
                grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                {
                    // A phone heading and link appear only when that number is non-empty; the
                    // stored text is used unchanged after tel: in the href.
                    if (!string.IsNullOrEmpty(_model.Mobile))
                    {
                        AddText(item, 0, Typo.h6, "Mobile:");
                        AddLink(item, 1, $"tel:{_model.Mobile}", _model.Mobile);
                    }

                    if (!string.IsNullOrEmpty(_model.OtherPhone))
                    {
                        AddText(item, 2, Typo.h6, "Other phone:", "pt-2");
                        AddLink(item, 3, $"tel:{_model.OtherPhone}", _model.OtherPhone);
                    }
                }));
                grid.CloseComponent();

                // The address block shows if any address line or the postcode has text; empty
                // fields inside it still get a MudText each.
                if (!string.IsNullOrEmpty(_model.Address1) || !string.IsNullOrEmpty(_model.Address2) || !string.IsNullOrEmpty(_model.Address3) || !string.IsNullOrEmpty(_model.Postcode))
                {
                    OpenItem(grid, 8, 4);
                    grid.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
                    {
                        AddText(item, 0, Typo.h6, "Address:");
                        AddText(item, 1, Typo.body1, _model.Address1);
                        AddText(item, 2, Typo.body1, _model.Address2);
                        AddText(item, 3, Typo.body1, _model.Address3);
                        AddText(item, 4, Typo.body1, _model.Postcode);
                    }));
                    grid.CloseComponent();
                }

                if (!string.IsNullOrEmpty(_model.AdditionalNotes))
                {
                    // With no md value only xs 12 is set, so the notes item spans the full row.
                    OpenItem(grid, 12, null);
                    grid.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
                    {
                        AddText(item, 0, Typo.h6, "Additional notes for contact:");
                        AddText(item, 1, Typo.body1, _model.AdditionalNotes);
                    }));
                    grid.CloseComponent();
                }

                if (_model.ContactsEmployers.Any())
                {
                    OpenItem(grid, 16, null);
                    grid.AddAttribute(19, "ChildContent", (RenderFragment)(item =>
                    {
                        AddText(item, 0, Typo.h6, "This contact is associated with the following employers:", "pb-2");
                        item.OpenComponent<MudGrid>(1);
                        item.AddAttribute(2, "ChildContent", (RenderFragment)(employerGrid =>
                        {
                            // foreach gives each iteration its own employer variable, so each
                            // button's click lambda navigates to that button's own employer id.
                            // Every item in the loop reuses sequence numbers 0 to 3.
                            foreach (var employer in _model.ContactsEmployers)
                            {
                                OpenItem(employerGrid, 0, 4);
                                employerGrid.AddAttribute(3, "ChildContent", (RenderFragment)(cell => AddNavigationButton(cell, 0, employer.Name, () => NavigateToEmployer(employer.Id))));
                                employerGrid.CloseComponent();
                            }
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }
            }));
            __builder.CloseComponent();
        }
        else
        {
            // Sequence 4 keeps this frame distinct from the grids at 0 and 2 when the render
            // switches from loading to loaded.
            __builder.OpenComponent<PELDERIX.ClientServices.Web.Client.Components.Generic.Loading>(4);
            __builder.CloseComponent();
        }
    }
}
