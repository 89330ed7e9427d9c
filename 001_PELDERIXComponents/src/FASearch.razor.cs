/*
 * Shows a clearable search box by rendering an inner string text field in place of the inherited
 * one, keeping the typed text in Search. Each edit reaches OnValueChanged, which stores the text,
 * raises SearchChanged and recomputes the CSS classes that OnInitializedAsync first built from
 * StyleVariant and Placeholder.
 */
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components
{
	public class FASearch<T> : MudTextField<T>
	{
		[Parameter]
		public FAVariant StyleVariant { get; set; }

		/// <summary>
		/// The search text; callers give no T, so it is inferred from this
		/// </summary>
		[Parameter]
        public T Search { get; set; }

        private string Classes { get; set; }

		/// <summary>
		/// Event callback fired upon a successful search value change
		/// </summary>
        [Parameter]
		public EventCallback<string> SearchChanged { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.OpenComponent<MudTextField<string>>(1);
			builder.AddComponentParameter(2, "Class", Classes);
			// Only Placeholder and Search are forwarded; other inherited text-field parameters
			// don't reach the inner field.
			builder.AddComponentParameter(3, "Value", Search?.ToString());
			builder.AddComponentParameter(4, "Placeholder", Placeholder);
			builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
			builder.AddComponentParameter(6, "Label", "Search");
			builder.AddComponentParameter(7, "Clearable", true);
			builder.AddComponentParameter(8, "Adornment", Adornment.End);
			builder.AddComponentParameter(9, "AdornmentIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
			builder.AddComponentParameter(10, "AdornmentColor", Color.Dark);
			builder.CloseComponent();
			builder.CloseElement();
		}

        private async Task OnValueChanged(string value)
		{
			// The comparison is on strings, so a null Search differs from an empty value and that
			// case also fires SearchChanged.
			if (Search?.ToString() != value)
			{
                // The cast goes through object, so T must be string or a type string is assignable
                // to; otherwise this throws InvalidCastException.
                Search = (T)(object)value;
                await SearchChanged.InvokeAsync(value);
			}

			// Once edited, the no-placeholder class tracks emptiness rather than Placeholder:
			// clearing gives the variant name plus no-placeholder, typing gives the name alone.
			if (!String.IsNullOrEmpty(value))
            {
                Classes = StyleVariant != null ? StyleVariant.Name : "";
            }
            else 
            {
                Classes = StyleVariant != null ? StyleVariant.Name + " no-placeholder" : " no-placeholder";
            }
        }

		protected override async Task OnInitializedAsync()
		{
            await base.OnInitializedAsync();

            if (StyleVariant != null)
            {
                Classes += StyleVariant.Name;
            }

            if (String.IsNullOrEmpty(Placeholder))
            {
                Classes += " no-placeholder";
            }
        }
	}
}
