/*
 * Extends the MudBlazor single-file upload. It wraps the control in a div whose spacing depends on
 * IsInForm, reports selected files through its own callback parameter, and supplies a default
 * filled upload button when the caller gives no activator. With IsDragDrop set, the file input is
 * stretched invisibly over the whole area, so the component can act as a drop zone.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.Components
{
    public class FAFileUpload : MudFileUpload<IBrowserFile>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // IsInForm true adds only a 15px top margin, and false sets every margin to zero.
            builder.AddAttribute(1, "style", IsInForm ? "margin-top: 15px;" : "margin: 0px");
            base.BuildRenderTree(builder);
            builder.CloseElement();
        }

        [Parameter] public bool IsDragDrop { get; set; }
        [Parameter] public EventCallback<IBrowserFile> FilesChangedEventCallback { get; set; }
        [Parameter] public Color Colour { get; set; }
        [Parameter] public bool IsInForm { get; set; }
        [Parameter] public string LinkText { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // This method runs once per instance, so the assignments below reflect the parameters
            // present at first initialisation.
            await base.OnInitializedAsync();

            FilesChanged = FilesChangedEventCallback;

            if (ActivatorContent == null)
            {
                // UploadButton reads Colour and LinkText each time it renders rather than now, so
                // later changes to those parameters still show on the default button.
                ActivatorContent = UploadButton;
            }

            if (IsDragDrop)
            {
                // The full-size, absolutely positioned, zero-opacity input with a high z-index
                // covers its container while staying invisible.
                Hidden = false;
                Class = "flex-1";
                InputClass = "absolute mud-width-full mud-height-full overflow-hidden z-20";
                InputStyle = "opacity:0";
            }
        }

        private RenderFragment UploadButton => builder =>
        {
            builder.OpenElement(0, "span");
            builder.OpenComponent<MudButton>(1);
            builder.AddComponentParameter(3, "Class", "is-fullwidth");
            builder.AddComponentParameter(4, "Variant", Variant.Filled);
            builder.AddComponentParameter(5, "Color", Colour);
            // Inline SVG markup passed to the button as its start icon.
            builder.AddComponentParameter(6, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>");
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, LinkText)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n");
        };
    }
}
