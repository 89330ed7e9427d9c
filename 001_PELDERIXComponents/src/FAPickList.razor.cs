/*
 * Turns a MudPicker into a pick list whose items are arbitrary child content. The picker cascades
 * itself around both the input and the popup, so nested components can call SetValueAndTextAsync
 * to choose an item, label it and close the popup. Every change to Item goes through SetItemAsync,
 * which updates the text, raises ItemChanged, validates and then raises AfterItemChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.Components;

public class FAPickList<T> : MudPicker<T>
{
    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string? InitialText { get; set; }

    [Parameter]
    public T Item
    {
        get { return _value; }
        // A setter can't await, so the update task goes to CatchAndLog and the assignment may
        // return before the callbacks finish.
        set { SetItemAsync(value).CatchAndLog(); }
    }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public EventCallback<T> AfterItemChanged { get; set; }

    [Parameter]
    public EventCallback<T> ItemChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenComponent<CascadingValue<FAPickList<T>>>(1);
        builder.AddComponentParameter(2, "Value", this);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(cascadeBuilder =>
        {
            cascadeBuilder.AddContent(4, Render);
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Set after base initialization so InitialText is shown until an item is set.
        Text = InitialText;
    }

    public override async Task SetParametersAsync(ParameterView parameters)
    {
        // Set before base.SetParametersAsync, so a supplied AdornmentIcon or PickerVariant is
        // applied afterwards and wins; otherwise the variant reverts to Dialog on every parameter
        // pass.
        AdornmentIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>";
        PickerVariant = parameters.TryGetValue<PickerVariant>(nameof(PickerVariant), out var fixedDaysVariant)
            ? fixedDaysVariant
            : PickerVariant.Dialog;
        await base.SetParametersAsync(parameters);
    }

    protected async Task SetItemAsync(T value, string? displayText = null, bool updateValue = true)
    {
        // For example, with _value and value both null but Text still holding InitialText, the
        // update runs and the text is replaced.
        if (EqualityComparer<T>.Default.Equals(_value, value) && (value != null || Text == null))
        {
            // skip because value and text are unchanged and _value/Text are initialized
            return;
        }
        Touched = true;
        _value = value;
        // With updateValue false the shown text is kept and only the value and callbacks change.
        if (updateValue)
        {
            Converter.GetError = false; // forget earlier state
            await SetTextAsync(displayText ?? Converter.Set(_value), false);
        }
        // ItemChanged fires before validation, while AfterItemChanged fires only after validation
        // and FieldChanged, so its handlers see the validated state.
        await ItemChanged.InvokeAsync(_value);
        await BeginValidateAsync();
        FieldChanged(_value);
        await AfterItemChanged.InvokeAsync(_value);
    }

    /// <summary>
    /// Lets cascaded content commit a choice with its own label and dismiss the popup in one call.
    /// </summary>
    public async Task SetValueAndTextAsync(T value, string displayText)
    {
        await SetItemAsync(value, displayText);
        await CloseAsync();
    }

    protected override RenderFragment PickerContent => builder =>
    {
        builder.OpenComponent<CascadingValue<FAPickList<T>>>(0);
        builder.AddComponentParameter(1, "Value", this);
        // Fixed, since the cascaded value is always this instance, so children skip change
        // notifications.
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(cascadeBuilder =>
        {
            cascadeBuilder.OpenComponent<MudPickerToolbar>(4);
            cascadeBuilder.AddComponentParameter(5, "Style", @"
                background-color: #003f72; 
                color: white;
                border-top-left-radius: 4px;
                border-top-right-radius: 4px;
                font-size: 14px;
                font-weight: 600;
                height: 48px;
                text-transform: uppercase;
                letter-spacing: 1.4px;");
            cascadeBuilder.AddComponentParameter(6, "ChildContent", (RenderFragment)(toolbarBuilder =>
            {
                toolbarBuilder.AddContent(7, Title);
                toolbarBuilder.OpenComponent<MudIconButton>(8);
                toolbarBuilder.AddComponentParameter(9, "Style", "color: white; right: 4px; position: absolute;");
                toolbarBuilder.AddComponentParameter(10, "aria-label", "close");
                toolbarBuilder.AddComponentParameter(11, "Icon", Icons.Material.Filled.Close);
                // Closes without going through SetItemAsync, so Item and its callbacks are
                // untouched.
                toolbarBuilder.AddComponentParameter(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseAsync()));
                toolbarBuilder.AddComponentParameter(13, "class", "mud-button-close");
                toolbarBuilder.CloseComponent();
            }));
            cascadeBuilder.CloseComponent();
            cascadeBuilder.OpenComponent<MudPickerContent>(14);
            cascadeBuilder.AddComponentParameter(15, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenElement(16, "div");
                contentBuilder.AddAttribute(17, "style", "padding:8px 24px");
                contentBuilder.AddContent(18, ChildContent);
                contentBuilder.CloseElement();
            }));
            cascadeBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };
}
