/*
 * Shows where a client came from, inside a card titled Source. When SourceId matches the
 * direct-contact source, the card shows a fixed message. Otherwise it shows a panel for the
 * individual referrer, the firm referrer, or both, each only when its id has a value. The referrer
 * panels hand off to ViewIndividualReferrer and ViewFirmReferrer, passing the matching nested
 * object from _model. A Loading component fills the card body until _model is set.
 */
using PELDERIX.ClientServices.Web.Client.Components.Clients.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Components.Employers.View.Model.View;
using PELDERIX.ClientServices.Web.Client.Enums;
using PELDERIX.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PELDERIX.ClientServices.Web.Client.Components.Clients.OtherDetails;

[Authorize(Policy = "IsEnabled")]
public class ViewOtherDetails : ComponentBase
{
    [Parameter]
    public ViewClient.Response _model { get; set; }

    /// <summary>
    /// Class for the individual referrer panel: when a firm referrer panel follows it, mb-6 adds
    /// bottom margin between the two. It dereferences _model, so it may only be read after the null
    /// check in BuildRenderTree.
    /// </summary>
    public string marginClass
    {
        get
        {
            if (!_model.FirmReferrerId.HasValue)
                return "pa-4 ";
            else
                return " pa-4 mb-6";
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<FACard>(0);
        __builder.AddComponentParameter(1, "Title", "Source");
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            // The card and its title always render; only the body waits for _model.
            if (_model != null)
            {
                if (_model.SourceId == Source.DIRECTCONTACT.Value)
                {
                    card.OpenComponent<MudText>(0);
                    card.AddComponentParameter(1, "Typo", Typo.h6);
                    card.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Direct contact:")));
                    card.CloseComponent();

                    card.OpenComponent<MudText>(3);
                    card.AddComponentParameter(4, "Typo", Typo.body1);
                    card.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, "This client found Northwind Advisory directly and was not referred through a third party.")));
                    card.CloseComponent();
                }
                else
                {
                    // Both branches can render. A client with both ids set gets the individual
                    // panel first, spaced by marginClass, then the firm panel.
                    if (_model.IndividualReferrerId.HasValue)
                    {
                        card.OpenComponent<MudPaper>(6);
                        card.AddComponentParameter(7, "Elevation", 3);
                        card.AddComponentParameter(8, "Class", marginClass);
                        card.AddAttribute(9, "ChildContent", (RenderFragment)(paper =>
                        {
                            paper.OpenComponent<ViewIndividualReferrer>(0);
                            // Passes the nested referrer object rather than the id;
                            // ViewIndividualReferrer shows its own Loading component if this
                            // object is null.
                            paper.AddComponentParameter(1, "_model", _model.IndividualReferrer);
                            paper.CloseComponent();
                        }));
                        card.CloseComponent();
                    }

                    if (_model.FirmReferrerId.HasValue)
                    {
                        card.OpenComponent<MudPaper>(10);
                        card.AddComponentParameter(11, "Elevation", 3);
                        card.AddComponentParameter(12, "Class", "pa-4");
                        card.AddAttribute(13, "ChildContent", (RenderFragment)(paper =>
                        {
                            paper.OpenComponent<ViewFirmReferrer>(0);
                            paper.AddComponentParameter(1, "_model", _model.FirmReferrer);
                            paper.CloseComponent();
                        }));
                        card.CloseComponent();
                    }
                }
            }
            else
            {
                // Sequence 14 is used by no other frame in the card, so the diff can tell the
                // loading frame from the loaded content.
                card.OpenComponent<PELDERIX.ClientServices.Web.Client.Components.Generic.Loading>(14);
                card.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }
}
