/*
 * An empty component class with no parameters, state or markup.
 */
using PELDERIX.Components.Services;
using Microsoft.AspNetCore.Components;
namespace PELDERIX.Components
{
    public class _Imports : ComponentBase
    {

    }
}
