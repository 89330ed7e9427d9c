/*
 * Renders the details of a ViewEmployer.Response by building the render tree by hand with
 * RenderTreeBuilder instead of Razor markup. While the _model parameter is null it shows only a
 * Loading component. Once the parent supplies a model, it draws two sibling MudGrids. The first is
 * a header with a title and a button that moves client-side to the employer's page. The second
 * holds label/value rows, and the sector and sub-sector rows appear only when SubSector is
 * non-null. Each builder call has a fixed sequence number so Blazor's diffing can match frames
 * between renders.
 */
using PELDERIX.Components;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.OtherDetails;

/// <summary>
/// Only the named policy is referenced here; what it requires is defined where policies are
/// registered.
/// </summary>
[Authorize(Policy = "IsEnabled")]
public class ViewFirmReferrer : ComponentBase
{
    /// <summary>
    /// Raw SVG child elements, in the string form MudBlazor icon parameters accept, passed
    /// unchanged as the button's StartIcon.
    /// </summary>
    private const string ViewEmployerIcon =
        "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>";

    /// <summary>
    /// Null until the parent binds it, and BuildRenderTree guards on that before reading any
    /// member.
    /// </summary>
    [Parameter] public ViewEmployer.Response _model { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;

    /// <summary>
    /// forceLoad false keeps this an in-app router navigation without a page reload, and replace
    /// false pushes a history entry so Back returns here; for example, id 42 navigates to
    /// "/Employers/42".
    /// </summary>
    private void NavigateToEmployer(int employerId)
    {
        _navigationManager.NavigateTo($"/Employers/{employerId}", forceLoad: false, replace: false);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning here means no later line dereferences _model. Sequence 93 is used nowhere else
        // in the method, so the Loading frame stays distinct from the grid frames that replace it.
        if (_model == null)
        {
            builder.OpenComponent<Loading>(93);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudGrid>(0);
        // The ChildContent lambda runs when MudGrid renders its content, not now, so it reads
        // _model at that later time through the captured component.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenComponent<MudItem>(2);
            header.AddComponentParameter(3, "xs", 12);
            // On a 12-column grid, md 8 here and md 4 below put the title and button side by side
            // on medium and wider screens, while xs 12 stacks them full width on small ones.
            header.AddComponentParameter(4, "md", 8);
            header.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(6);
                item.AddComponentParameter(7, "Typo", Typo.subtitle1);
                item.AddComponentParameter(8, "Color", Color.Secondary);
                item.AddComponentParameter(9, "Class", "border-b-2 border-solid mud-border-secondary pb-2");
                item.AddAttribute(10, "ChildContent", (RenderFragment)(text =>
                    text.AddMarkupContent(11, "<b>Firm referrer information</b>")));
                item.CloseComponent();
            }));
            header.CloseComponent();
            header.AddMarkupContent(12, "\r\n        ");

            header.OpenComponent<MudItem>(13);
            header.AddComponentParameter(14, "xs", 12);
            header.AddComponentParameter(15, "md", 4);
            header.AddAttribute(16, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<FAButton>(17);
                item.AddComponentParameter(18, "Color", Color.Default);
                item.AddComponentParameter(19, "StartIcon", ViewEmployerIcon);
                // Passing this as the receiver makes the component re-render after the click is
                // handled, and _model.Id is read when the click happens rather than when the tree
                // is built.
                item.AddComponentParameter(20, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToEmployer(_model.Id)));
                item.AddAttribute(21, "ChildContent", (RenderFragment)(text =>
                    text.AddContent(22, "View Employer")));
                item.CloseComponent();
            }));
            header.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(23, "\r\n    ");

        // Numbering continues from the header grid (24 onward), so every frame in the method keeps
        // its own unique sequence number.
        builder.OpenComponent<MudGrid>(24);
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(details =>
        {
            details.OpenComponent<MudItem>(26);
            details.AddComponentParameter(27, "xs", 12);
            details.AddComponentParameter(28, "md", 6);
            details.AddAttribute(29, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(30);
                item.AddComponentParameter(31, "Typo", Typo.h6);
                item.AddAttribute(32, "ChildContent", (RenderFragment)(text => text.AddContent(33, "Company name:")));
                item.CloseComponent();
                item.AddMarkupContent(34, "\r\n            ");
                item.OpenComponent<MudText>(35);
                item.AddComponentParameter(36, "Typo", Typo.body1);
                item.AddAttribute(37, "ChildContent", (RenderFragment)(text => text.AddContent(38, _model.Name)));
                item.CloseComponent();
            }));
            details.CloseComponent();

            // Sequences 39–65 belong only to this optional block and later rows start at 66, so
            // the diff sees these two rows inserted or removed without later rows shifting
            // identity.
            if (_model.SubSector != null)
            {
                details.OpenComponent<MudItem>(39);
                details.AddComponentParameter(40, "xs", 12);
                details.AddComponentParameter(41, "md", 6);
                details.AddAttribute(42, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(43);
                    item.AddComponentParameter(44, "Typo", Typo.h6);
                    item.AddAttribute(45, "ChildContent", (RenderFragment)(text => text.AddContent(46, "Sector:")));
                    item.CloseComponent();
                    item.AddMarkupContent(47, "\r\n                ");
                    item.OpenComponent<MudText>(48);
                    item.AddComponentParameter(49, "Typo", Typo.body1);
                    // Sector.Name is reached through SubSector, so this row shows whatever Sector
                    // the sub-sector carries.
                    item.AddAttribute(50, "ChildContent", (RenderFragment)(text => text.AddContent(51, _model.SubSector?.Sector.Name)));
                    item.CloseComponent();
                }));
                details.CloseComponent();
                details.AddMarkupContent(52, "\r\n            ");

                details.OpenComponent<MudItem>(53);
                details.AddComponentParameter(54, "xs", 12);
                details.AddComponentParameter(55, "md", 6);
                details.AddAttribute(56, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(57);
                    item.AddComponentParameter(58, "Typo", Typo.h6);
                    item.AddAttribute(59, "ChildContent", (RenderFragment)(text => text.AddContent(60, "Sub-sector:")));
                    item.CloseComponent();
                    item.AddMarkupContent(61, "\r\n                ");
                    item.OpenComponent<MudText>(62);
                    item.AddComponentParameter(63, "Typo", Typo.body1);
                    item.AddAttribute(64, "ChildContent", (RenderFragment)(text => text.AddContent(65, _model.SubSector?.Name)));
                    item.CloseComponent();
                }));
                details.CloseComponent();
            }

            details.OpenComponent<MudItem>(66);
            details.AddComponentParameter(67, "xs", 12);
            details.AddComponentParameter(68, "md", 6);
            details.AddAttribute(69, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(70);
                item.AddComponentParameter(71, "Typo", Typo.h6);
                item.AddAttribute(72, "ChildContent", (RenderFragment)(text => text.AddContent(73, "Company number:")));
                item.CloseComponent();
                item.AddMarkupContent(74, "\r\n            ");
                item.OpenComponent<MudText>(75);
                item.AddComponentParameter(76, "Typo", Typo.body1);
                // AddContent with a null value renders no text, so a missing company number leaves
                // the row's value blank rather than throwing.
                item.AddAttribute(77, "ChildContent", (RenderFragment)(text => text.AddContent(78, _model.CompanyNumber)));
                item.CloseComponent();
            }));
            details.CloseComponent();
            details.AddMarkupContent(79, "\r\n        ");

            details.OpenComponent<MudItem>(80);
            details.AddComponentParameter(81, "xs", 12);
            details.AddComponentParameter(82, "md", 6);
            details.AddAttribute(83, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(84);
                item.AddComponentParameter(85, "Typo", Typo.h6);
                item.AddAttribute(86, "ChildContent", (RenderFragment)(text => text.AddContent(87, "Employer type:")));
                item.CloseComponent();
                item.AddMarkupContent(88, "\r\n            ");
                item.OpenComponent<MudText>(89);
                item.AddComponentParameter(90, "Typo", Typo.body1);
                // EmployerType is dereferenced without a null check, so rendering needs it set on
                // every non-null model, or the render throws.
                item.AddAttribute(91, "ChildContent", (RenderFragment)(text => text.AddContent(92, _model.EmployerType.Name)));
                item.CloseComponent();
            }));
            details.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
