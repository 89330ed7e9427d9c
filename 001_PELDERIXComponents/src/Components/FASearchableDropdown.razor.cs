using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components;

public class FASearchableDropdown<T> : MudAutocomplete<T>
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

		Clearable = true;
		CoerceValue = false;
		CoerceText = false;
		ResetValueOnEmptyText = true;
		AdornmentColor = Color.Primary;
		MaxItems = MaxItems == null ? null : MaxItems;
		Class = StyleVariant == null ? "" : StyleVariant.Name;
    }
}
