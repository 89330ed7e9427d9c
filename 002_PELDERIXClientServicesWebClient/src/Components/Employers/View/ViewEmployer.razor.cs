/*
 * Shows one employer's page for its route: on each parameter set it fetches the employer from the
 * API, rebuilds five tab fragments and registers a back-button entry. Until a successful fetch
 * fills Employer, the render shows only the Loading component. After that it draws a title, a
 * sidebar column with the back button and ViewEmployerSidebar, and a tab column. The sidebar's
 * reload callback and the tab fragments share the Employer and _tabs fields, so a reload started
 * from the sidebar refreshes everything the render uses.
 */
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Generic;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.ClientServices.Web.Client.HttpClients;
using PELDERIX.Components;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace PELDERIX.ClientServices.Web.Client.Components.Employers.View
{
    [Authorize(Policy = "IsEnabled")]
    [Route("/Employers/{employerId}")]
    public class ViewEmployer : LayoutComponentBase
    {
        /// <summary>
        /// Tab definitions handed to FATabs by reference; cleared and refilled on each successful
        /// fetch, so the same list instance stays bound across renders.
        /// </summary>
        private readonly List<FATabView> _tabs = new();
        /// <summary>
        /// Null until the first successful fetch. The tab fragments dereference it without a null
        /// check because they are only rendered inside the Employer != null branch.
        /// </summary>
        private Model.View.ViewEmployer.Response Employer;
        [Inject] private AuthClient _authClient { get; set; }
        [Inject] private BackButtonManager BackButtonManager { get; set; }
        /// <summary>
        /// Route value, appended as-is to the API path in GetEmployerDetails.
        /// </summary>
        [Parameter] public string EmployerId { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // Clearing first means that if the fetch below fails, no tabs from an earlier employer
            // remain, while Employer itself keeps whatever value it had.
            _tabs.Clear();
            await GetEmployerDetails();
            // The back-button entry is registered only once data exists; for Name "North Depot"
            // and Id 42 it is labelled "Employer - North Depot" and points to /Employers/42.
            if (Employer != null)
                BackButtonManager.UpdateBackButtonUrls(new FABackButtonItem("Employer - " + Employer.Name, $"/Employers/{Employer.Id}"));
        }

        /// <summary>
        /// Loads the employer and rebuilds the tabs. It is also passed to the sidebar as a
        /// callback, so a reload from there refreshes Employer and the tabs but not the back-button
        /// entry.
        /// </summary>
        protected async Task GetEmployerDetails()
        {
            var response = await _authClient.GetAsync("api/Employer/View/V1/" + EmployerId, false);

            // On a non-success status nothing is assigned, so on first load Employer stays null
            // and the page keeps rendering Loading.
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadFromJsonAsync<Model.View.ViewEmployer.Response>();

                Employer = result;

                // Cleared again because the sidebar callback reaches this method without
                // OnParametersSetAsync clearing the list first; without it, tabs would be
                // duplicated.
                _tabs.Clear();
                // Tabs appear in insertion order: Contacts, Related employers, Schemes, Clients,
                // Verification. Each gets a fresh Guid on every fetch, so tab ids change after a
                // reload.
                _tabs.Add(new FATabView
                {
                    Content = ContactsTab(),
                    Name = "Contacts",
                    Id = Guid.NewGuid()
                });

                _tabs.Add(new FATabView
                {
                    Content = RelatedEmployersTab(),
                    Name = "Related employers",
                    Id = Guid.NewGuid()
                });
                _tabs.Add(new FATabView
                {
                    Content = SchemesTab(),
                    Name = "Schemes",
                    Id = Guid.NewGuid()
                });

                _tabs.Add(new FATabView
                {
                    Content = ClientsTab(),
                    Name = "Clients",
                    Id = Guid.NewGuid()
                });

                _tabs.Add(new FATabView
                {
                    Content = VerificationTab(),
                    Name = "Verification",
                    Id = Guid.NewGuid()
                });

                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Employer != null)
            {
                builder.OpenComponent<FATitleWithIcon>(0);
                builder.AddAttribute(1, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 6h-4V4c0-1.11-.89-2-2-2h-4c-1.11 0-2 .89-2 2v2H4c-1.11 0-1.99.89-1.99 2L2 19c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V8c0-1.11-.89-2-2-2zm-6 0h-4V4h4v2z\"/>");
                builder.AddAttribute(2, "Colour", Color.Error);
                builder.AddAttribute(3, "Title", Employer.Name);
                builder.CloseComponent();

                // Twelve-column MudGrid: xs 12 stacks both columns full width on small screens,
                // and from md up the sidebar takes 3 columns and the tabs take 9.
                builder.OpenComponent<MudGrid>(4);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(6);
                    gridBuilder.AddAttribute(7, "xs", 12);
                    gridBuilder.AddAttribute(8, "md", 3);
                    gridBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(sideBuilder =>
                    {
                        sideBuilder.OpenComponent<BackButton>(10);
                        sideBuilder.AddAttribute(11, "Urls", BackButtonManager._backButtonItems);
                        sideBuilder.CloseComponent();

                        sideBuilder.OpenComponent<ViewEmployerSidebar>(12);
                        sideBuilder.AddAttribute(13, "Employer", Employer);
                        // EventCallback bound to this component, so after the sidebar invokes it,
                        // this component re-renders with the reloaded data.
                        sideBuilder.AddAttribute(14, "GetEmployerDetails", EventCallback.Factory.Create(this, GetEmployerDetails));
                        sideBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<MudItem>(15);
                    gridBuilder.AddAttribute(16, "xs", 12);
                    gridBuilder.AddAttribute(17, "md", 9);
                    gridBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(tabsBuilder =>
                    {
                        tabsBuilder.OpenComponent<FATabs>(19);
                        tabsBuilder.AddAttribute(20, "_tabs", _tabs);
                        tabsBuilder.AddAttribute(21, "Elevation", 0);
                        tabsBuilder.AddAttribute(22, "Rounded", true);
                        tabsBuilder.AddAttribute(23, "PanelClass", "pt-2 pb-2");
                        tabsBuilder.AddAttribute(24, "HideSlider", true);
                        tabsBuilder.AddAttribute(25, "Colour", Color.Transparent);
                        tabsBuilder.AddAttribute(26, "MinimumTabWidth", "20px");
                        tabsBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Loading>(27);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Tab fragments read Employer when FATabs renders them, not when they are created, so they
        /// see whatever Employer holds at render time.
        /// </summary>
        public RenderFragment ContactsTab()
        {
            return tabBuilder =>
            {
                tabBuilder.OpenComponent<EmployerContacts.EmployerContacts>(0);
                tabBuilder.AddAttribute(1, "EmployerId", Employer.Id);
                tabBuilder.CloseComponent();
            };
        }

        public RenderFragment RelatedEmployersTab()
        {
            return tabBuilder =>
            {
                tabBuilder.OpenComponent<RelatedEmployers.View.RelatedEmployers>(0);
                tabBuilder.AddAttribute(1, "EmployerId", Employer.Id);
                tabBuilder.CloseComponent();
            };
        }

        public RenderFragment SchemesTab()
        {
            return tabBuilder =>
            {
                tabBuilder.OpenComponent<EmployerSchemes.View.EmployerSchemes>(0);
                tabBuilder.AddAttribute(1, "EmployerId", Employer.Id);
                // The Schemes and Clients tabs also receive EmployerType; the other tabs get only
                // the Id.
                tabBuilder.AddAttribute(2, "EmployerType", Employer.EmployerType);
                tabBuilder.CloseComponent();
            };
        }

        public RenderFragment ClientsTab()
        {
            return tabBuilder =>
            {
                tabBuilder.OpenComponent<EmployerClients.EmployerClients>(0);
                tabBuilder.AddAttribute(1, "EmployerId", Employer.Id);
                tabBuilder.AddAttribute(2, "EmployerType", Employer.EmployerType);
                tabBuilder.CloseComponent();
            };
        }

        public RenderFragment VerificationTab()
        {
            return tabBuilder =>
            {
                tabBuilder.OpenComponent<EmployerVerification.View.EmployerVerification>(0);
                tabBuilder.AddAttribute(1, "EmployerId", Employer.Id);
                tabBuilder.CloseComponent();
            };
        }
    }
}
