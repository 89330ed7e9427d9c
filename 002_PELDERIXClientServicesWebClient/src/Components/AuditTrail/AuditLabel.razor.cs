/*
 * Renders a field caption beside a small clock icon; clicking the icon opens a dialog with the
 * audit trail of one stored value. The render tree has two side-by-side papers: a growing one
 * holds the FieldName text, and a fixed 22px one holds the icon inside a tooltip. The icon's click
 * handler calls OpenAuditTrail. That method puts the AuditTrail fragment built by
 * OpenAuditTrailContent into the DialogContent parameter of an FADialog, so RecordId, PropertyName
 * and TableName flow from this component's parameters into the dialog's table.
 */
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.AuditTrail
{
    [Authorize(Policy = "IsEnabled")]
    public class AuditLabel : ComponentBase
    {
        [Parameter] public EventCallback Onclick { get; set; }
        [Parameter] public string? Class { get; set; }

        /// <summary>
        /// FieldName is the visible caption and starts as null!, so callers must set it before the
        /// first render.
        /// </summary>
        [Parameter] public string FieldName { get; set; } = null!;

        [Parameter] public int RecordId { get; set; }
        [Parameter] public string? PropertyName { get; set; }

        [Parameter] public string? TableName { get; set; }
        [Parameter] public Typo TextTypo { get; set; } = Typo.h6;
        [Inject] IDialogService DialogService { get; set; } = null!;
        /// <summary>
        /// Holds the reference returned by the most recent Show call, and each click replaces it.
        /// </summary>
        public IDialogReference dialogRef;

        private async Task OpenAuditTrail(int recordId, string propertyName, string tableName)
        {
            var parameters = new DialogParameters
            {
                { "DialogContent", OpenAuditTrailContent(recordId, propertyName, tableName) }
            };

            // The dialog receives only the prebuilt fragment, with a fixed title and no
            // DialogOptions, so the dialog service's defaults apply.
            dialogRef = DialogService.Show<FADialog>(title: "Audit trail", parameters: parameters);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match frames between
            // renders; keep each one unique and unchanged when editing.
            builder.OpenElement(0, "div");
            // The caller's classes are appended after the flex layout classes; a null Class only
            // leaves a trailing space.
            builder.AddAttribute(1, "Class", "d-flex flex-grow-1 align-center " + Class);

            builder.OpenComponent<MudPaper>(2);
            builder.AddComponentParameter(3, "Class", "flex-grow-1 d-flex");
            builder.AddComponentParameter(4, "Elevation", 0);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(paperContent =>
            {
                paperContent.OpenComponent<MudText>(6);
                paperContent.AddComponentParameter(7, "Typo", TextTypo);
                paperContent.AddAttribute(8, "ChildContent", (RenderFragment)(textContent => textContent.AddContent(9, FieldName)));
                paperContent.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(10);
            builder.AddComponentParameter(11, "Class", "flex-none d-flex");
            builder.AddComponentParameter(12, "Width", "22px");
            builder.AddComponentParameter(13, "Elevation", 0);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(paperContent =>
            {
                paperContent.OpenComponent<FATooltip>(15);
                paperContent.AddComponentParameter(16, "TooltipText", "View the audit trail of this value.");
                paperContent.AddAttribute(17, "ChildContent", (RenderFragment)(tooltipContent =>
                {
                    tooltipContent.OpenComponent<MudIcon>(18);
                    tooltipContent.AddComponentParameter(19, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M13 3c-4.97 0-9 4.03-9 9H1l3.89 3.89.07.14L9 12H6c0-3.87 3.13-7 7-7s7 3.13 7 7-3.13 7-7 7c-1.93 0-3.68-.79-4.94-2.06l-1.42 1.42C8.27 19.99 10.51 21 13 21c4.97 0 9-4.03 9-9s-4.03-9-9-9zm-1 5v5l4.28 2.54.72-1.21-3.5-2.08V8H12z\"/>");
                    tooltipContent.AddComponentParameter(20, "Title", "Audit trail");
                    tooltipContent.AddComponentParameter(21, "Size", Size.Small);
                    // The lambda reads RecordId, PropertyName and TableName when the icon is
                    // clicked, not when it is rendered, so parameter changes made after rendering
                    // are still used.
                    tooltipContent.AddComponentParameter(22, "onclick", new Func<Task>(async () => await OpenAuditTrail(RecordId, PropertyName, TableName)));
                    tooltipContent.CloseComponent();
                }));
                paperContent.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Each call builds a new fragment, and its numbering restarts at 0 because the fragment
        /// writes through its own builder.
        /// </summary>
        public RenderFragment OpenAuditTrailContent(int recordId, string propertyName, string tableName) => new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<AuditTrail>(0);
            __builder2.AddComponentParameter(1, "RecordId", recordId);
            __builder2.AddComponentParameter(2, "PropertyName", propertyName);
            __builder2.AddComponentParameter(3, "TableName", tableName);
            __builder2.CloseComponent();
        });
    }
}
