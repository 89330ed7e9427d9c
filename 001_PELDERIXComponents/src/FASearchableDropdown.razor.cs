/*
 * Renders a clearable MudAutocomplete<T> whose value, binding expression, label, placeholder and
 * display function come straight from this component's parameters, with StyleVariant's name as its
 * class.
 */
using System.Linq.Expressions;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components;

/// <summary>
/// A MudAutocomplete whose SearchFunc takes the search text only.
/// </summary>
public class FASearchableDropdown<T> : MudComponentBase
{
	[Parameter]
	public FAVariant StyleVariant { get; set; }

	[Parameter]
	public T? Value { get; set; }

	[Parameter]
	public EventCallback<T> ValueChanged { get; set; }

	[Parameter]
	public Expression<Func<T>>? For { get; set; }

	[Parameter]
	public string? Label { get; set; }

	[Parameter]
	public string? Placeholder { get; set; }

	[Parameter]
	public Func<string, Task<IEnumerable<T>>>? SearchFunc { get; set; }

	[Parameter]
	public Func<T, string?>? ToStringFunc { get; set; }

	/// <summary>
	/// Caps the suggestions at ten unless the caller sets another limit; a null limit is passed on
	/// as is.
	/// </summary>
	[Parameter]
	public int? MaxItems { get; set; } = 10;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.OpenComponent<MudAutocomplete<T>>(1);
		builder.AddComponentParameter(2, "Value", Value);
		// ValueChanged is handed through unchanged, so the parent receives the autocomplete's
		// selections directly.
		builder.AddComponentParameter(3, "ValueChanged", ValueChanged);
		builder.AddComponentParameter(4, "For", For);
		builder.AddComponentParameter(5, "Label", Label);
		builder.AddComponentParameter(6, "Placeholder", Placeholder);
		// The cancellation token is dropped, so the caller's search can't observe cancellation;
		// SearchFunc must be set before the first search, or this call throws a
		// NullReferenceException.
		builder.AddComponentParameter(7, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<T>>>((text, _) => SearchFunc!(text)));
		builder.AddComponentParameter(8, "ToStringFunc", ToStringFunc);
		builder.AddComponentParameter(9, "MaxItems", MaxItems);
		builder.AddComponentParameter(10, "Clearable", true);
		// With coercion off and ResetValueOnEmptyText on, clearing the text clears the value too.
		builder.AddComponentParameter(11, "CoerceValue", false);
		builder.AddComponentParameter(12, "CoerceText", false);
		builder.AddComponentParameter(13, "ResetValueOnEmptyText", true);
		builder.AddComponentParameter(14, "AdornmentColor", Color.Primary);
		builder.AddComponentParameter(15, "Class", StyleVariant == null ? "" : StyleVariant.Name);
		builder.CloseComponent();
		builder.CloseElement();
	}
}
