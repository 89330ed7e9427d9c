/*
 * Shows the members of one contact list grouped by email recipient type (TO, CC, BCC) and lets the
 * user move, add and remove them. Members are fetched through the injected AuthClient into
 * _dropZoneItems, which feeds a MudDropContainer. The three type buttons act as drop targets,
 * while a separate zone lists the members of the currently selected type. Dropping a member on
 * another type posts an edit, and the add and delete dialogs call back into MembersChangedAsync to
 * refetch. After each such change the parent's ReloadContactListsTable callback is invoked, and
 * IsViewOwn hides the add and remove controls.
 */
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.Edit;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Contacts.ContactLists.ContactListMember.Model.ViewAll;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using PELDERIX.Components.Shared;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Abstracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.ContactLists.View
{
    [Authorize(Policy = "IsEnabled")]
    public class ViewContactListDialog : ComponentBase
    {
        [Inject]
        private AuthClient _authClient { get; set; } = null!;

        [Inject]
        private IDialogService _dialogService { get; set; } = null!;

        [Inject]
        private NavigationManager _navigationManager { get; set; } = null!;

        /// <summary>
        /// Contact list whose members are fetched; it is also passed to the add dialog so that new
        /// members join this list.
        /// </summary>
        [Parameter]
        public int ContactListId { get; set; }

        /// <summary>
        /// Parent callback raised after a member is moved, added or deleted, so the outer
        /// contact-list table can refresh.
        /// </summary>
        [Parameter]
        public EventCallback ReloadContactListsTable { get; set; }

        /// <summary>
        /// When true, the Add Contact button and each member's Remove button are not rendered;
        /// dragging between types and the View button still work.
        /// </summary>
        [Parameter]
        public bool IsViewOwn { get; set; }

        /// <summary>
        /// Name filter sent with the fetch; while it is empty the name parameter is left out of the
        /// query.
        /// </summary>
        private string _contactNameSearch = "";
        /// <summary>
        /// Recipient type whose members are listed below the type buttons, and the type given to
        /// contacts added through the add dialog; it starts on TO.
        /// </summary>
        private EmailRecipientType _selectedEmailRecipientType = EmailRecipientType.TO;
        /// <summary>
        /// Members from the last fetch, covering all recipient types but narrowed by the current
        /// name filter; null until the first fetch finishes, which switches the view from the
        /// loading indicator to the drop container.
        /// </summary>
        private IEnumerable<ViewContactListMember.Response>? _dropZoneItems = null;
        /// <summary>
        /// Set by the reference capture in BuildRenderTree; it is null before the container first
        /// renders, hence the null-conditional Refresh.
        /// </summary>
        private MudDropContainer<ViewContactListMember.Response>? _dropZoneContainer;

        protected override async Task OnInitializedAsync()
        {
            // The first fetch runs on init, so the loading indicator shows until it completes.
            await ReloadContactListMembersAsync();
        }

        private async Task ReloadContactListMembersAsync()
        {
            // The bool is formatted by interpolation, so for ContactListId 7 this yields
            // api/ContactListMember/ViewAllByContactList/V1?ContactListId=7&returnAll=True.
            string uri = $"api/ContactListMember/ViewAllByContactList/V1?ContactListId={ContactListId}&returnAll={true}";

            if (!string.IsNullOrEmpty(_contactNameSearch))
            {
                // EscapeDataString encodes the user's text, so a search for Ann Lee appends
                // &name=Ann%20Lee instead of breaking the query.
                uri = uri + "&name=" + Uri.EscapeDataString(_contactNameSearch);
            }

            var contactListMembersViewModel = await _authClient.GetFromJsonAsync<ViewAllContactListMembers.Response>(uri, false);

            // The null-forgiving dereference means a null deserialized response throws here, and
            // the previous list is kept.
            _dropZoneItems = contactListMembersViewModel!.ContactListMembers;
            // Re-render and refresh the drop container so both reflect the newly fetched list.
            RefreshDropZoneContainer();
        }

        /// <summary>
        /// Bound to the search box's SearchChanged; it stores the text and then refetches with it.
        /// </summary>
        private async Task OnSearchAsync(string value)
        {
            _contactNameSearch = value;
            await ReloadContactListMembersAsync();
            RefreshDropZoneContainer();
        }

        /// <summary>
        /// Needs no fetch, because _dropZoneItems already holds every type; only the listed zone
        /// and the highlighted button change.
        /// </summary>
        private Task ChangeSelectedEmailRecipientType(EmailRecipientType selectedEmailRecipientType)
        {
            _selectedEmailRecipientType = selectedEmailRecipientType;

            RefreshDropZoneContainer();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Requests a re-render of this component and also tells the drop container to refresh its
        /// items.
        /// </summary>
        private void RefreshDropZoneContainer()
        {
            StateHasChanged();
            _dropZoneContainer?.Refresh();
        }

        /// <summary>
        /// Called with the zone a member was dropped on. DropzoneIdentifier is a recipient type
        /// name, so a drop on the CC button gives FromName("CC"), and the member takes CC's Value
        /// as its EmailRecipientTypeId.
        /// </summary>
        private async Task ItemUpdatedAsync(MudItemDropInfo<ViewContactListMember.Response> dropItem)
        {
            dropItem.Item.EmailRecipientTypeId = Enumeration.FromName<EmailRecipientType>(dropItem.DropzoneIdentifier).Value;

            // The edit request repeats the member's own ids, with only the recipient type changed.
            var contactListMember = new EditContactListMember.Request
            {
                Id = dropItem.Item.Id,
                ContactId = dropItem.Item.ContactId,
                ContactListId = dropItem.Item.ContactListId,
                EmailRecipientTypeId = dropItem.Item.EmailRecipientTypeId
            };

            // Unlike MembersChangedAsync, the member list is not refetched here; only the parent
            // table is told to reload.
            await _authClient.PostAsJsonAsync("api/ContactListMember/Edit/V1", contactListMember, false);
            await ReloadContactListsTable.InvokeAsync();
        }

        /// <summary>
        /// Callback for the delete confirmation and the add dialog: it first refetches this list,
        /// then notifies the parent.
        /// </summary>
        private async Task MembersChangedAsync()
        {
            await ReloadContactListMembersAsync();
            await ReloadContactListsTable.InvokeAsync();
        }

        private void NavigateTo(int contactId)
        {
            // Takes the contact's id, not the list-member id, so this opens the contact's own
            // page.
            _navigationManager.NavigateTo($"/Contacts/{contactId}");
        }

        /// <summary>
        /// Takes the list-member id; for id 42 the confirmation is given
        /// api/ContactListMember/Delete/V1/42.
        /// </summary>
        private Task OpenAreYouSureFormDialog(int contactListMemberId)
        {
            string uri = $"api/ContactListMember/Delete/V1/{contactListMemberId}";

            // The string argument selects the RenderFragment overload below, not this method, so
            // there is no recursion.
            var parameters = new DialogParameters { ["DialogContent"] = OpenAreYouSureFormDialog(uri) };
            _dialogService.Show<FADialog>("Are you sure?", parameters);
            return Task.CompletedTask;
        }

        private Task OpenAddContactDialog()
        {
            var parameters = new DialogParameters { ["DialogContent"] = OpenAddContactDialogContent() };
            // The dialog title names the selected type, which is the type the added contact will
            // get.
            _dialogService.Show<FADialog>($"Add contact as recipient of type: {_selectedEmailRecipientType.Name}", parameters);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Builds the confirmation content, passing the delete URI and MembersChangedAsync as the
        /// dialog's EventCallback.
        /// </summary>
        public RenderFragment OpenAreYouSureFormDialog(string uri) => builder =>
        {
            builder.OpenComponent<global::PELDERIX.ClientServices.Web.Client.Components.ConfirmationDeleteDialog.ConfirmationDeleteDialog>(0);
            builder.AddComponentParameter(1, "Uri", uri);
            builder.AddComponentParameter(2, "EventCallback", EventCallback.Factory.Create(this, MembersChangedAsync));
            builder.CloseComponent();
        };

        /// <summary>
        /// The fragment reads _selectedEmailRecipientType when it renders, so the add dialog gets
        /// the same type shown in the title, along with this list's id.
        /// </summary>
        public RenderFragment OpenAddContactDialogContent() => builder =>
        {
            builder.OpenComponent<AddContactListMemberDialog>(0);
            builder.AddComponentParameter(1, "ReloadTable", EventCallback.Factory.Create(this, MembersChangedAsync));
            builder.AddComponentParameter(2, "EmailRecipientType", _selectedEmailRecipientType);
            builder.AddComponentParameter(3, "ContactListId", ContactListId);
            builder.CloseComponent();
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");

            // A null list means the first fetch has not finished, so the loading indicator is
            // shown in place of the drop container.
            if (_dropZoneItems != null)
            {
                builder.OpenComponent<MudDropContainer<ViewContactListMember.Response>>(1);
                builder.AddComponentParameter(2, "ApplyDropClassesOnDragStarted", true);
                builder.AddComponentParameter(3, "CanDropClass", "border-2 border-dashed mud-border-grey");
                builder.AddComponentParameter(4, "Items", _dropZoneItems);
                // Each member is placed in the zone whose Identifier equals its type name; the
                // type buttons are zone-only, so members appear in the list zone of the selected
                // type.
                builder.AddComponentParameter(5, "ItemsSelector", new Func<ViewContactListMember.Response, string, bool>((item, dropzone) => item.EmailRecipientType.Name == dropzone));
                // Every drop is routed to ItemUpdatedAsync, which persists the new type.
                builder.AddComponentParameter(6, "ItemDropped", EventCallback.Factory.Create<MudItemDropInfo<ViewContactListMember.Response>>(this, ItemUpdatedAsync));
                builder.AddComponentParameter(7, "Class", "d-flex flex-wrap flex-grow-1");
                builder.AddComponentParameter(8, "ChildContent", (RenderFragment)RenderDropZones);
                builder.AddComponentParameter(9, "ItemRenderer", (RenderFragment<ViewContactListMember.Response>)RenderContactListMember);
                // Keeps the container instance so that RefreshDropZoneContainer can call Refresh
                // on it.
                builder.AddComponentReferenceCapture(10, value => _dropZoneContainer = (MudDropContainer<ViewContactListMember.Response>)value);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<FALoading>(11);
                builder.CloseComponent();
            }

            // The add button is offered only when the dialog is not in own-view mode.
            if (!IsViewOwn)
            {
                builder.OpenComponent<FAButton>(12);
                builder.AddComponentParameter(13, "Color", Color.Success);
                builder.AddComponentParameter(14, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAddContactDialog()));
                builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, "Add Contact")));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private bool HasMembersOfSelectedType()
        {
            // Reached only from RenderDropZones, which renders inside the container that exists
            // only when _dropZoneItems is non-null.
            return _dropZoneItems!.Any(x => x.EmailRecipientType == _selectedEmailRecipientType);
        }

        private void RenderDropZones(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)RenderRecipientTypeSelection);
            builder.CloseComponent();

            // With no members of the selected type, the list zone is left out entirely, while the
            // type buttons above still accept drops.
            if (HasMembersOfSelectedType())
            {
                builder.OpenComponent<MudGrid>(2);
                builder.AddComponentParameter(3, "Class", "scrollable-list");
                builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(0);
                    gridBuilder.AddComponentParameter(1, "xs", 12);
                    gridBuilder.AddComponentParameter(2, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<MudDropZone<ViewContactListMember.Response>>(0);
                        // The identifier is the selected type's name, so ItemsSelector fills this
                        // zone with exactly that type's members.
                        itemBuilder.AddComponentParameter(1, "Identifier", _selectedEmailRecipientType.Name);
                        itemBuilder.AddComponentParameter(2, "Class", "flex-grow-1");
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        private void RenderRecipientTypeSelection(RenderTreeBuilder builder)
        {
            // The buttons appear in the fixed order TO, CC, BCC, each acting as both a selector
            // and a drop target.
            foreach (var recipientType in new[] { EmailRecipientType.TO, EmailRecipientType.CC, EmailRecipientType.BCC })
            {
                RenderRecipientTypeZone(builder, recipientType);
            }

            // The search box stays visible while a filter is set, even if no member of the
            // selected type matches it, so the user can still clear it. With no filter and no
            // members, a hint is shown instead.
            if (HasMembersOfSelectedType() || !string.IsNullOrEmpty(_contactNameSearch))
            {
                builder.OpenComponent<MudItem>(10);
                builder.AddComponentParameter(11, "xs", 12);
                builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<FASearch<string>>(0);
                    itemBuilder.AddComponentParameter(1, "StyleVariant", FAVariant.Primary);
                    itemBuilder.AddComponentParameter(2, "Search", _contactNameSearch);
                    itemBuilder.AddComponentParameter(3, "SearchChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
                    itemBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudItem>(13);
                builder.AddComponentParameter(14, "xs", 12);
                builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudText>(0);
                    itemBuilder.AddComponentParameter(1, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddMarkupContent(0, "<i>Drag contacts to move them from one email list to another.</i>")));
                    itemBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudItem>(16);
                builder.AddComponentParameter(17, "xs", 12);
                builder.AddComponentParameter(18, "Class", "mb-4");
                builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudText>(0);
                    itemBuilder.AddComponentParameter(1, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddMarkupContent(0, "<i>No contacts currently in this Recipient Type, add more below.</i>")));
                    itemBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        private void RenderRecipientTypeZone(RenderTreeBuilder builder, EmailRecipientType recipientType)
        {
            builder.OpenComponent<MudItem>(0);
            // Three columns out of a 12-column grid row for each type button.
            builder.AddComponentParameter(1, "xs", 3);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudDropZone<ViewContactListMember.Response>>(0);
                itemBuilder.AddComponentParameter(1, "Identifier", recipientType.Name);
                // The zone refuses members already of its type, so any accepted drop changes the
                // member's type.
                itemBuilder.AddComponentParameter(2, "CanDrop", new Func<ViewContactListMember.Response, bool>(item => item.EmailRecipientType != recipientType));
                // Zone-only, so the zone acts purely as a target and the members are listed in the
                // zone below instead.
                itemBuilder.AddComponentParameter(3, "OnlyZone", true);
                itemBuilder.AddComponentParameter(4, "ChildContent", (RenderFragment)(zoneBuilder =>
                {
                    zoneBuilder.OpenComponent<FAButton>(0);
                    // The selected type's button is coloured Primary; the others use Default.
                    zoneBuilder.AddComponentParameter(1, "Color", _selectedEmailRecipientType == recipientType ? Color.Primary : Color.Default);
                    zoneBuilder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeSelectedEmailRecipientType(recipientType)));
                    zoneBuilder.AddComponentParameter(3, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, recipientType.Name)));
                    zoneBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one member row: the full name, a View button and, unless IsViewOwn, a Remove
        /// button.
        /// </summary>
        private RenderFragment RenderContactListMember(ViewContactListMember.Response context) => builder =>
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Elevation", 0);
            builder.AddComponentParameter(2, "Class", "d-flex gap-2 mb-2");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudPaper>(0);
                paperBuilder.AddComponentParameter(1, "Elevation", 0);
                paperBuilder.AddComponentParameter(2, "Class", "flex-grow-1 align-content-center");
                paperBuilder.AddComponentParameter(3, "ChildContent", (RenderFragment)(nameBuilder =>
                {
                    nameBuilder.AddContent(0, context.Contact.Firstname);
                    nameBuilder.AddContent(1, " ");
                    nameBuilder.AddContent(2, context.Contact.Surname);
                }));
                paperBuilder.CloseComponent();

                paperBuilder.OpenElement(4, "div");
                paperBuilder.AddAttribute(5, "class", "flex-initial");
                paperBuilder.OpenComponent<FAButton>(6);
                paperBuilder.AddComponentParameter(7, "Color", Color.Default);
                paperBuilder.AddComponentParameter(8, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"2\" width=\"9\" x=\"13\" y=\"7\"/><rect height=\"2\" width=\"9\" x=\"13\" y=\"15\"/><rect height=\"2\" width=\"6\" x=\"16\" y=\"11\"/><polygon points=\"13,12 8,7 8,11 2,11 2,13 8,13 8,17\"/></g></g>");
                // View navigates by ContactId, while Remove below uses the list-member Id.
                paperBuilder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateTo(context.ContactId)));
                paperBuilder.AddComponentParameter(10, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, "View")));
                paperBuilder.CloseComponent();
                paperBuilder.CloseElement();

                if (!IsViewOwn)
                {
                    paperBuilder.OpenElement(11, "div");
                    paperBuilder.AddAttribute(12, "class", "flex-initial");
                    paperBuilder.OpenComponent<FAButton>(13);
                    paperBuilder.AddComponentParameter(14, "Color", Color.Error);
                    paperBuilder.AddComponentParameter(15, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13H5v-2h14v2z\"/>");
                    // The member Id feeds the delete URI, so only this list membership is
                    // targeted, not the contact itself.
                    paperBuilder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAreYouSureFormDialog(context.Id)));
                    paperBuilder.AddComponentParameter(17, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, "Remove")));
                    paperBuilder.CloseComponent();
                    paperBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        };
    }
}
