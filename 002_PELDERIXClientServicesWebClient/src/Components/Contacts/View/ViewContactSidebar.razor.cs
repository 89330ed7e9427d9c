/*
 * Renders a details card for one contact in a sidebar, with edit and delete actions offered only
 * when the current user is not flagged as view-own. The parent supplies Contact and a
 * GetContactDetails callback. OnInitialized reads the view-own flag once, then BuildRenderTree
 * draws the card: labelled text for fields that hold non-whitespace text, two invitation check
 * boxes bound straight to Contact, and the action buttons. Edit and delete open a shared dialog
 * through the dialog service, and its body is a render fragment built by the public helpers at the
 * end of the class. GetContactDetails is passed on to the edit dialog.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using PELDERIX.Components;
using PELDERIX.ClientServices.Web.Client.Utils.Services;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.Edit;

#nullable enable
namespace PELDERIX.ClientServices.Web.Client.Components.Contacts.View;

[Authorize(Policy = "IsEnabled")]
public class ViewContactSidebar : ComponentBase
{
    /// <summary>
    /// Filled in by the framework before OnInitialized runs. The null! only silences nullable
    /// warnings until then.
    /// </summary>
    [Inject] private IDialogService _dialogService { get; set; } = null!;
    [Inject] private AuthClient authClient { get; set; } = null!;
    [Inject] private ICurrentUserService _currentUser { get; set; } = null!;

    /// <summary>
    /// Cached once per component instance. When true, the edit and delete row is not rendered at
    /// all. A later change to the user is not picked up until the component is created again.
    /// </summary>
    private bool _isViewOwn;

    /// <summary>
    /// Supplied by the parent and read on every render. It must be set before the first render,
    /// because BuildRenderTree dereferences it without a null check. The check boxes write into
    /// this same object.
    /// </summary>
    [Parameter] public ViewContact.Response Contact { get; set; } = null!;

    /// <summary>
    /// Forwarded unchanged to the edit dialog as its ContactUpdatedAsync parameter, so the parent's
    /// handler runs whenever that dialog invokes it.
    /// </summary>
    [Parameter] public EventCallback GetContactDetails { get; set; }

    protected override void OnInitialized()
    {
        // Runs once before the first render, so the first call to BuildRenderTree already sees the
        // flag.
        _isViewOwn = _currentUser.IsViewOwn();
    }

    /// <summary>
    /// Show opens the dialog and returns without waiting for it to close, so this method completes
    /// at once. The dialog gets its body through the "DialogContent" parameter as a fragment that
    /// reads Contact.Id when it renders.
    /// </summary>
    private Task OpenEditContactDialog()
    {
        DialogParameters dialogParameters = new()
        {
            { "DialogContent", EditDialogContent() }
        };

        _dialogService.Show<FADialog>("Edit Contact", dialogParameters);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Reachable only from the enabled Delete button. With Contact.Id 42, the URI is
    /// "api/Contact/Delete/V1/42". That URI and the "Contacts" page name are passed to the
    /// confirmation component as its Uri and PageToRedirect parameters.
    /// </summary>
    private Task OpenAreYouSureDialog()
    {
        DialogParameters dialogParameters = new()
        {
            { "DialogContent", DeleteDialogPopupContent(
                $"api/Contact/Delete/V1/{Contact.Id}",
                "Contacts")
            }
        };

        _dialogService.Show<FADialog>("Are you sure?", dialogParameters);

        return Task.CompletedTask;
    }

    // <-------------------------------> Markup <------------------------------->

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Each builder call gets a fixed sequence number tied to its position in the code, not a
        // runtime counter. Blazor's diff matches frames between renders by these numbers, so each
        // call site keeps its own constant even inside if blocks. Reusing or reordering them can
        // make an update patch the wrong element.
        __builder.OpenComponent<FACard>(0);
        __builder.AddComponentParameter(1, "Class", "mt-4");
        __builder.AddComponentParameter(2, "Title", "Details");
        // The card body is a nested render fragment. Each nesting level gets its own builder
        // parameter, and every level reads Contact when the fragment runs, not when the lambda is
        // created.
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 => {
            __builder2.OpenComponent<MudText>(4);
            __builder2.AddComponentParameter(5, "Typo",  Typo.h6 );
            __builder2.AddAttribute(6, "ChildContent", (RenderFragment)(__builder3 => {
                __builder3.AddContent(7, "Name:");
            }));
            __builder2.CloseComponent();
            // Plain whitespace text between the label and the value. It only affects spacing in
            // the output.
            __builder2.AddMarkupContent(8, "\r\n    ");
            __builder2.OpenComponent<MudText>(9);
            __builder2.AddComponentParameter(10, "Typo",  Typo.body1 );
            __builder2.AddComponentParameter(11, "Class", "pb-6");
            __builder2.AddAttribute(12, "ChildContent", (RenderFragment)(__builder3 => {
                // The name block has no condition, so it always appears, even when both name parts
                // are empty.
                __builder3.AddContent(13, Contact.Fullname);
            }));
            __builder2.CloseComponent();
            // Optional fields follow one pattern: an h6 label, then a body1 value with bottom
            // padding. Both are emitted only when the value has non-whitespace text, so null,
            // empty or blank values leave no heading behind.
            if (!string.IsNullOrWhiteSpace(Contact.Email))
            {
                __builder2.OpenComponent<MudText>(14);
                __builder2.AddComponentParameter(15, "Typo", Typo.h6);
                __builder2.AddAttribute(16, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(17, "Email:");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(18, "\r\n    ");
                __builder2.OpenComponent<MudText>(19);
                __builder2.AddComponentParameter(20, "Typo",  Typo.body1 );
                __builder2.AddComponentParameter(21, "Class", "pb-6");
                __builder2.AddAttribute(22, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(23, Contact.Email);
                }));
                __builder2.CloseComponent();
            }
            if (!string.IsNullOrWhiteSpace(Contact.Mobile))
            {
                __builder2.OpenComponent<MudText>(24);
                __builder2.AddComponentParameter(25, "Typo", Typo.h6);
                __builder2.AddAttribute(26, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(27, "Mobile:");
                }));
                __builder2.CloseComponent();
            }
            __builder2.OpenComponent<MudText>(28);
            __builder2.AddComponentParameter(29, "Typo",  Typo.body1 );
            __builder2.AddComponentParameter(30, "Class", "pb-6");
            __builder2.AddAttribute(31, "ChildContent", (RenderFragment)(__builder3 => {
                __builder3.AddContent(32, Contact.Mobile);
            }));
            __builder2.CloseComponent();
            if (!string.IsNullOrWhiteSpace(Contact.OtherPhone))
            {
                __builder2.OpenComponent<MudText>(33);
                __builder2.AddComponentParameter(34, "Typo", Typo.h6);
                __builder2.AddAttribute(35, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(36, "Other phone:");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(37, "\r\n        ");
                __builder2.OpenComponent<MudText>(38);
                __builder2.AddComponentParameter(39, "Typo",  Typo.body1 );
                __builder2.AddComponentParameter(40, "Class", "pb-6");
                __builder2.AddAttribute(41, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(42, Contact.OtherPhone);
                }));
                __builder2.CloseComponent();
            }
            // The address heading appears when any one of the four parts has text. Inside, all
            // four lines are emitted regardless, so a contact with only a postcode gets three
            // empty text blocks before it. The final MudText has no content and only supplies the
            // pb-6 gap that other sections put on their value line.
            if (!string.IsNullOrWhiteSpace(Contact.Address1) || !string.IsNullOrWhiteSpace(Contact.Address2) || !string.IsNullOrWhiteSpace(Contact.Address3) || !string.IsNullOrWhiteSpace(Contact.Postcode))
            {
                __builder2.OpenComponent<MudText>(43);
                __builder2.AddComponentParameter(44, "Typo", Typo.h6);
                __builder2.AddAttribute(45, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(46, "Address:");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(47, "\r\n        ");
                __builder2.OpenComponent<MudText>(48);
                __builder2.AddComponentParameter(49, "Typo",  Typo.body1 );
                __builder2.AddAttribute(50, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(51, Contact.Address1);
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(52, "\r\n        ");
                __builder2.OpenComponent<MudText>(53);
                __builder2.AddComponentParameter(54, "Typo",  Typo.body1 );
                __builder2.AddAttribute(55, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(56, Contact.Address2);
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(57, "\r\n        ");
                __builder2.OpenComponent<MudText>(58);
                __builder2.AddComponentParameter(59, "Typo",  Typo.body1 );
                __builder2.AddAttribute(60, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(61, Contact.Address3);
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(62, "\r\n        ");
                __builder2.OpenComponent<MudText>(63);
                __builder2.AddComponentParameter(64, "Typo",  Typo.body1 );
                __builder2.AddAttribute(65, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(66, Contact.Postcode);
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(67, "\r\n        ");
                __builder2.OpenComponent<MudText>(68);
                __builder2.AddComponentParameter(69, "Class", "pb-6");
                __builder2.CloseComponent();
            }
            // Two-way binding. Value shows the current flag, and ValueChanged assigns the new
            // value straight onto Contact. The callback's receiver is this component, so it
            // re-renders after the change. The assignment is the only thing the callback does.
            __builder2.OpenComponent<FACheckBox<bool>>(70);
            __builder2.AddComponentParameter(71, "Value", Contact.InviteToClientConference);
            __builder2.AddAttribute(74, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Contact.InviteToClientConference = __value, Contact.InviteToClientConference)));
            __builder2.AddAttribute(75, "ChildContent", (RenderFragment)(__builder3 => {
                __builder3.OpenComponent<MudText>(76);
                __builder3.AddComponentParameter(77, "Typo", Typo.body1);
                __builder3.AddAttribute(78, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.AddContent(79, "Invite to client conference");
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(80, "\r\n        ");
            // Same binding pattern as the conference check box, writing to InviteToSocialEvents
            // instead.
            __builder2.OpenComponent<FACheckBox<bool>>(81);
            __builder2.AddComponentParameter(82, "Value", Contact.InviteToSocialEvents);
            __builder2.AddAttribute(85, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Contact.InviteToSocialEvents = __value, Contact.InviteToSocialEvents)));
            __builder2.AddAttribute(86, "ChildContent", (RenderFragment)(__builder3 => {
                __builder3.OpenComponent<MudText>(87);
                __builder3.AddComponentParameter(88, "Typo",  Typo.body1 );
                __builder3.AddAttribute(89, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.AddContent(90, "Invite to social events");
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            // Notes use the same label-and-value pattern and are skipped when blank.
            if (!string.IsNullOrWhiteSpace(Contact.AdditionalNotes))
            {
                __builder2.OpenComponent<MudText>(91);
                __builder2.AddComponentParameter(92, "Typo", Typo.h6);
                __builder2.AddAttribute(93, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(94, "Notes:");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(95, "\r\n        ");
                __builder2.OpenComponent<MudText>(96);
                __builder2.AddComponentParameter(97, "Typo",  Typo.body1 );
                __builder2.AddComponentParameter(98, "Class", "pb-6");
                __builder2.AddAttribute(99, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.AddContent(100, Contact.AdditionalNotes);
                }));
                __builder2.CloseComponent();
            }
            // When IsViewOwn reported true, the whole button grid is skipped and the card stays
            // read-only.
            if (!_isViewOwn)
            {
                __builder2.OpenComponent<MudGrid>(101);
                __builder2.AddComponentParameter(102, "Class", "pt-2");
                __builder2.AddAttribute(103, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.OpenComponent<MudItem>(104);
                    // Each item takes 6 of the grid's 12 columns, so Edit and Delete sit side by
                    // side.
                    __builder3.AddComponentParameter(105, "xs", 6);
                    __builder3.AddAttribute(106, "ChildContent", (RenderFragment)(__builder4 => {
                        __builder4.OpenComponent<FAButton>(107);
                        __builder4.AddComponentParameter(108, "Color",  Color.Default );
                        __builder4.AddComponentParameter(109, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>" );
                        // Wraps a Task-returning handler. The component re-renders once the
                        // returned task completes, which here is immediately.
                        __builder4.AddComponentParameter(110, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OpenEditContactDialog));
                        __builder4.AddAttribute(111, "ChildContent", (RenderFragment)(__builder5 => {
                            __builder5.AddContent(112, "Edit");
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(113, "\r\n            ");
                    __builder3.OpenComponent<MudItem>(114);
                    __builder3.AddComponentParameter(115, "xs", 6);
                    __builder3.AddAttribute(116, "ChildContent", (RenderFragment)(__builder4 => {
                        // CanBeDeleted arrives with Contact. When it is false, a disabled Delete
                        // button inside a tooltip stays in the same cell, so the row keeps its
                        // layout and the user sees why the button is inactive.
                        if (Contact.CanBeDeleted)
                        {
                            __builder4.OpenComponent<FAButton>(117);
                            __builder4.AddComponentParameter(118, "Color",  Color.Error );
                            __builder4.AddComponentParameter(119, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>");
                            __builder4.AddComponentParameter(120, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OpenAreYouSureDialog));
                            __builder4.AddAttribute(121, "ChildContent", (RenderFragment)(__builder5 => {
                                __builder5.AddContent(122, "Delete");
                            }));
                            __builder4.CloseComponent();
                        }
                        else
                        {
                            __builder4.OpenComponent<FATooltip>(123);
                            __builder4.AddComponentParameter(124, "FullWidth", true);
                            // The tooltip's child is the fragment from
                            // DisabledDeleteButtonForContact rather than inline markup.
                            __builder4.AddComponentParameter(125, "ChildContent", DisabledDeleteButtonForContact());
                            __builder4.AddComponentParameter(126, "TooltipText", "Cannot delete contact because it is linked to at least 1 referrer or trustee.");
                            __builder4.CloseComponent();
                        }
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }
    
    /// <summary>
    /// Public fragment factory used as the edit dialog's body. Contact.Id is read when the fragment
    /// renders, not when the Edit button is clicked.
    /// </summary>
    public RenderFragment EditDialogContent() => builder =>
    {
        // These sequence numbers continue after those of the main tree, but they only need to be
        // unique within this fragment's own builder.
        builder.OpenComponent<EditContactDialog>(127);
        builder.AddComponentParameter(128, "ContactId", Contact.Id);
        builder.AddComponentParameter(129, "ContactUpdatedAsync", EventCallback.Factory.Create(this, GetContactDetails));
        builder.CloseComponent();
    };
    
    /// <summary>
    /// Takes its endpoint and return page as parameters, so the same confirmation body can serve
    /// any delete URI. Both strings pass through unchanged as Uri and PageToRedirect.
    /// </summary>
    public RenderFragment DeleteDialogPopupContent(string uri, string redirect) => builder =>
    {
        builder.OpenComponent<ConfirmationDeleteDialog.ConfirmationDeleteDialog>(130);
        builder.AddComponentParameter(131, "Uri", uri);
        builder.AddComponentParameter(132, "PageToRedirect", redirect);

        builder.CloseComponent();
    };
    
    /// <summary>
    /// Matches the enabled Delete button's colour, icon and label, but sets Disabled and has no
    /// OnClick, so it looks the same while doing nothing. It is rendered only inside the tooltip,
    /// when CanBeDeleted is false.
    /// </summary>
    public RenderFragment DisabledDeleteButtonForContact() => builder =>
    {
        builder.OpenComponent<FAButton>(133);
        builder.AddComponentParameter(134, "Disabled", true);
        builder.AddComponentParameter(135, "Color",  Color.Error );
        builder.AddComponentParameter(136, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>");
        builder.AddAttribute(137, "ChildContent", (RenderFragment)(builder2 =>
        {
            builder2.AddContent(138, "Delete");
        }));
        builder.CloseComponent();
    };
}
