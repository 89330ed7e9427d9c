/*
 * Shows a scheme's verification details read-only from the Model parameter. A
 * PrimaryMeansOfVerificationId of 0 gives a single "not verified" line; any other value gives a
 * grid with the last verified date when one exists, the name of the primary means of verification,
 * and the notes when they are not empty.
 */
using PELDERIX.ClientServices.Web.Client.Components.Schemes.View.Model.View;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Schemes.SchemeVerification.View;

[Authorize(Policy = "IsEnabled")]
public class SchemeVerificationDetails : ComponentBase
{
    /// <summary>
    /// Dereferenced at the start of every render without a null check, so the parent must supply it
    /// before the first render.
    /// </summary>
    [Parameter]
    public ViewScheme.Response Model { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // 0 is the unselected value, the same one the edit form's disabled "Please select" option
        // uses.
        if (Model.PrimaryMeansOfVerificationId == 0)
        {
            __builder.OpenComponent<MudText>(0);
            __builder.AddComponentParameter(1, "Typo", Typo.body1);
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(3, "This scheme is not verified.");
            }
            ));
            __builder.CloseComponent();
        }
        else
        {
            // From here on the means of verification is always shown and the other two items only
            // when they have data.
            __builder.OpenComponent<MudGrid>(4);
            __builder.AddAttribute(5, "ChildContent", (RenderFragment)((__builder2) =>
            {
                // Skipped when the date is null, so a scheme with a means of verification but no
                // date shows just the other items.
                if (Model.DateLastVerified.HasValue)
                {
                    __builder2.OpenComponent<MudItem>(6);
                    __builder2.AddComponentParameter(7, "xs", 12);
                    __builder2.AddComponentParameter(8, "md", 6);
                    __builder2.AddAttribute(9, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudText>(10);
                        __builder3.AddComponentParameter(11, "Typo", Typo.h6);
                        __builder3.AddAttribute(12, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(13, "Date last verified:");
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(14, "\r\n            ");
                        __builder3.OpenComponent<MudText>(15);
                        __builder3.AddComponentParameter(16, "Typo", Typo.body1);
                        __builder3.AddAttribute(17, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            // The format gives a two-digit day, a two-digit month and a four-digit
                            // year separated by slashes, and slashes are quoted literally by the
                            // format rather than taken from the culture.
                            __builder4.AddContent(18, Model.DateLastVerified.Value.ToString("dd/MM/yyyy"));
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
                // Always rendered in this branch; it reads PrimaryMeansOfVerification.Name, so
                // that object has to be non-null whenever the id is nonzero.
                __builder2.OpenComponent<MudItem>(19);
                __builder2.AddComponentParameter(20, "xs", 12);
                __builder2.AddComponentParameter(21, "md", 6);
                __builder2.AddAttribute(22, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudText>(23);
                    __builder3.AddComponentParameter(24, "Typo", Typo.h6);
                    __builder3.AddAttribute(25, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(26, "Primary means of verification:");
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(27, "\r\n            ");
                    __builder3.OpenComponent<MudText>(28);
                    __builder3.AddComponentParameter(29, "Typo", Typo.body1);
                    __builder3.AddAttribute(30, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(31, Model.PrimaryMeansOfVerification.Name);
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                // Null and empty notes hide the item, while notes of only whitespace still show
                // it.
                if (string.IsNullOrEmpty(Model.VerificationNotes) == false)
                {
                    __builder2.OpenComponent<MudItem>(32);
                    __builder2.AddComponentParameter(33, "xs", 12);
                    __builder2.AddComponentParameter(34, "md", 6);
                    __builder2.AddAttribute(35, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudText>(36);
                        __builder3.AddComponentParameter(37, "Typo", Typo.h6);
                        __builder3.AddAttribute(38, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(39, "Verification notes:");
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(40, "\r\n            ");
                        __builder3.OpenComponent<MudText>(41);
                        __builder3.AddComponentParameter(42, "Typo", Typo.body1);
                        __builder3.AddAttribute(43, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(44, Model.VerificationNotes);
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
            }
            ));
            __builder.CloseComponent();
        }
    }
}
