/*
 * Renders a button that, when clicked, replaces whatever the injected snackbar service is showing
 * with a single message built from the FeedbackMessage and SeverityLevel parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PELDERIX.Components
{
    public class FAFeedbackMessage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FAButton>(0);
            builder.AddComponentParameter(1, "Color", ButtonColour);
            // The callback is created with this component as its receiver, so Blazor re-renders
            // this component after each click, as with any event handler.
            builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangePosition()));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, ButtonText)));
            builder.CloseComponent();
        }

        [Parameter] public Color ButtonColour { get; set; }
        [Parameter] public Severity SeverityLevel { get; set; }
        [Parameter] public string FeedbackMessage { get; set; }
        [Parameter] public string ButtonText { get; set; }

        void ChangePosition()
        {
            // Clearing before adding means each click leaves only the new message showing instead
            // of stacking it on earlier ones.
            Snackbar.Clear();

            Snackbar.Add(FeedbackMessage, SeverityLevel);
        }

        [Inject] ISnackbar Snackbar { get; set; }
    }
}
