/*
 * Renders the inherited MudSelect inside a div and, after initialization, replaces its Class with
 * StyleVariant's name, or an empty string, discarding any Class the caller passed.
 */
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components
{
	public class FASelect<T> : MudSelect<T>
	{
		[Parameter]
		public FAVariant StyleVariant { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			base.BuildRenderTree(builder);
			builder.CloseElement();
		}

		protected override async Task OnInitializedAsync()
		{
			await base.OnInitializedAsync();

			Class = StyleVariant == null ? "" : StyleVariant.Name;
		}
	}
}
