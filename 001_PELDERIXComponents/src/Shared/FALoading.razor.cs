/*
 * Renders a loading indicator as a MudBlazor grid item holding full-width, centred text. The text
 * shows an optional emphasised caption and line break, then an indeterminate circular spinner in
 * the chosen colour.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components.Shared;

public class FALoading : ComponentBase
{
	[Parameter]
	public bool ShowLoadingText { get; set; } = true;

	[Parameter]
	public string LoadingText { get; set; } = "Loading...";

	[Parameter]
	public Color SpinnerColour { get; set; } = Color.Secondary;

	/// <summary>
	/// Each sequence number is tied to one place in this code, so the renderer can match frames
	/// between renders; don't reuse a number for a different element.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(itemBuilder =>
		{
			itemBuilder.OpenComponent<MudText>(2);
			itemBuilder.AddComponentParameter(3, "Align", Align.Center);
			itemBuilder.AddComponentParameter(4, "Class", "mud-width-full");
			itemBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(textBuilder =>
			{
				// When this is false, the caption and the line break are skipped and only the
				// spinner renders.
				if (ShowLoadingText)
				{
					textBuilder.OpenElement(6, "em");
					textBuilder.AddContent(7, LoadingText);
					textBuilder.CloseElement();
					textBuilder.AddMarkupContent(8, "\r\n            <br>");
				}

				textBuilder.OpenComponent<MudProgressCircular>(9);
				textBuilder.AddComponentParameter(10, "Color", SpinnerColour);
				textBuilder.AddComponentParameter(11, "Indeterminate", true);
				textBuilder.CloseComponent();
			}));
			itemBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
