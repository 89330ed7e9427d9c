/*
 * Renders a sign-in form that asks only for a username and a remember-me choice, then hands off to
 * the authentication login route with the username as a login hint. On initialization it reads a
 * username from browser localStorage; if one is found, it prefills the field and ticks remember
 * me. A valid submit first stores or removes that username according to the checkbox, and only
 * then navigates, because navigation leaves the page. DataAnnotationsValidator applies the
 * annotations on LoginModel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using MudBlazor;
using PELDERIX.Components.Utilities;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace PELDERIX.Components
{
    public class FALoginForm : ComponentBase
    {

        /// <summary>
        /// The form's Model. One instance lives in the model field for the component's lifetime,
        /// and the field callbacks write back into it.
        /// </summary>
        public class LoginModel
        {
            /// <summary>
            /// All three checks must pass before OnValidSubmitAsync runs. An empty value fails
            /// Required, and both format checks share one message.
            /// </summary>
            [Required]
            [EmailAddress(ErrorMessage = "Username must be in the format username@company.example")]
            [FAUsername(ErrorMessage = "Username must be in the format username@company.example")]
            public string Username { get; set; }

            public bool RememberMe { get; set; }

            // Validate that the user is using the company email domain
            private class FAUsernameAttribute : ValidationAttribute
            {
                public override bool IsValid(object value)
                {
                    var username = value as string;
                    return !string.IsNullOrWhiteSpace(username) && username.EndsWith("@company.example");
                }
            }
        }

        private LoginModel model = new LoginModel();
        [Inject]
        private NavigationManager navigation { get; set; }

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        /// <summary>
        /// Passed as ReturnUrl, where the sign-in flow returns afterwards; defaults to the site
        /// root.
        /// </summary>
        [Parameter]
        public string RedirectUrl { get; set; } = "/";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "b-iggeudbwaz");
            builder.OpenComponent<EditForm>(2);
            builder.AddComponentParameter(3, nameof(EditForm.Model), model);
            builder.AddComponentParameter(4, nameof(EditForm.OnValidSubmit), EventCallback.Factory.Create<EditContext>(this, OnValidSubmitAsync));
            // The EditContext argument is ignored; the form body is always built by
            // BuildFormContent against the shared model.
            builder.AddAttribute(5, nameof(EditForm.ChildContent), (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Connects the LoginModel annotations to the form's EditContext, so an invalid
            // username blocks OnValidSubmit.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // Username field
            builder.OpenComponent<FATextField<string>>(1);
            builder.AddComponentParameter(2, "StyleVariant", FAVariant.Secondary);
            // For ties the field to model.Username so its validation messages show under it.
            builder.AddComponentParameter(3, "For", (Expression<Func<string>>)(() => model.Username));
            builder.AddComponentParameter(4, "Label", "Username");
            builder.AddComponentParameter(5, "autocomplete", "email");
            builder.AddComponentParameter(6, "Value", model.Username);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Username = value));
            builder.CloseComponent();

            // Remember me check box
            builder.OpenComponent<FACheckBox<bool>>(8);
            builder.AddComponentParameter(9, "For", (Expression<Func<bool>>)(() => model.RememberMe));
            builder.AddComponentParameter(10, "Label", "Remember me");
            builder.AddComponentParameter(11, "LabelPosition", LabelPosition.Start);
            builder.AddComponentParameter(12, "Checked", model.RememberMe);
            builder.AddComponentParameter(13, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => model.RememberMe = value));
            builder.CloseComponent();

            builder.AddMarkupContent(14, "<br b-iggeudbwaz>");

            // Login button
            builder.OpenComponent<FAButton>(15);
            builder.AddComponentParameter(16, "Color", Color.Success);
            builder.AddComponentParameter(17, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Login")));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // localStorage.getItem gives null for a missing key, so on a first visit the form
            // starts empty and unchecked.
            var storedUsername = await GetUsernameAsync();
            if (storedUsername != null)
            {
                model.Username = storedUsername;
                model.RememberMe = true;
            }
        }
        private async Task OnValidSubmitAsync(EditContext context)
        {

            // Handle the logic for storing or clearing the username
            await HandleRememberMeAsync(model.Username, model.RememberMe);

            // Navigate to the login provider's page
            await NavgateToLoginAsync(model.Username);
        }
        /// <summary>
        /// Builds sign-in options with RedirectUrl as the return address and the username as a
        /// loginHint parameter, then navigates to the authentication/login route.
        /// </summary>
        private async Task NavgateToLoginAsync(string username)
        {

            var options = new InteractiveRequestOptions
            {
                Interaction = InteractionType.SignIn,
                ReturnUrl = RedirectUrl,
            };
            options.TryAddAdditionalParameter("loginHint", username);

            navigation.NavigateToLogin("authentication/login", options);
        }
        private async Task HandleRememberMeAsync(string username, bool rememberMe)
        {

            // Unchecking remember me removes any stored name, so the next visit starts blank.
            if (rememberMe)
            {
                await StoreUsernameAsync(username);
            }
            else
            {
                await ClearUsernameAsync();
            }
        }

        // Store the username in localStorage
        private async Task StoreUsernameAsync(string username) =>
            await jsRuntime.InvokeVoidAsync("window.localStorage.setItem", "fa-username", username);

        // Retrieve the stored username from localStorage
        private async Task<string> GetUsernameAsync() =>
            await jsRuntime.InvokeAsync<string>("window.localStorage.getItem", "fa-username");

        // Clear the stored username from localStorage
        private async Task ClearUsernameAsync() =>
            await jsRuntime.InvokeVoidAsync("window.localStorage.removeItem", "fa-username");
    }
}
