using Microsoft.AspNetCore.Components;
using System;

namespace PELDERIX.Components.Utilities;

/// <summary>
/// Data for one tab; Id is not generated here, callers assign it.
/// </summary>
public class FATabView
{
    public string Name { get; set; }        // Text for the tab
    public RenderFragment Content { get; set; } // Content for the body
    public Guid Id { get; set; }
}
