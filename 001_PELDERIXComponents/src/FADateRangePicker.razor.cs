/*
 * A MudDateRangePicker rendered inside a div. At initialization it fixes a dd/MM/yyyy format with
 * a matching input mask and a clear button. Its CSS class comes from the StyleVariant parameter.
 */
using MudBlazor;
using PELDERIX.Components.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Reflection.Metadata;
namespace PELDERIX.Components
{
    public class FADateRangePicker : MudDateRangePicker
    {
        [Parameter]
        public FAVariant StyleVariant { get; set; }        

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            base.BuildRenderTree(builder);
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            DateFormat = "dd/MM/yyyy";
            Mask = new DateMask("dd/MM/yyyy");           
            Clearable = true;
        }
        /// <summary>
        /// Runs before the parameters are applied. It reads StyleVariant from the incoming set when
        /// present and otherwise uses the current value; a null variant gives an empty class. A
        /// Class passed by the caller is assigned afterwards by the base call.
        /// </summary>
        public override Task SetParametersAsync(ParameterView parameters)
        {
            var styleVariant = parameters.TryGetValue<FAVariant>(nameof(StyleVariant), out var incomingVariant) ? incomingVariant : StyleVariant;
            Class = styleVariant == null ?  "" : styleVariant.Name;
            return base.SetParametersAsync(parameters);
        }
    }
}
