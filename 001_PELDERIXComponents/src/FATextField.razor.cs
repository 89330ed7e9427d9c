/*
 * Renders the inherited MudTextField inside a div and adds StyleVariant's name and a
 * no-placeholder class to its Class.
 */
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components
{
	public class FATextField<T> : MudTextField<T>
	{
		[Parameter]
		public FAVariant StyleVariant { get; set; }

        private string Classes { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			base.BuildRenderTree(builder);
			builder.CloseElement();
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

            Class += " " + Classes;
        }

		protected override void OnParametersSet()
		{
			base.OnParametersSet();

			// Runs after OnInitializedAsync on each parameter pass: with a null or empty value,
			// Class is rebuilt from the variant name and Classes, dropping the caller's Class;
			// otherwise the variant name is appended.
			if (!string.IsNullOrEmpty(Convert.ToString(Value)))
			{
				Class = StyleVariant != null ? Class + " " + StyleVariant.Name : Class;
			}
			else
			{
                Class = StyleVariant != null ? StyleVariant.Name + " " + Classes : Classes;
            }
		}
	}
}
