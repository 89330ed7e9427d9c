using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;

namespace PELDERIX.ClientServices.Tests;

/// <summary>
/// A bUnit context with MudBlazor's services and popover provider, disposed asynchronously as MudBlazor's services need.
/// </summary>
public abstract class MudTestContext : BunitContext, IAsyncLifetime
{
    protected MudTestContext()
    {
        // Loose mode lets MudBlazor's JS calls return defaults instead of failing because nothing
        // set them up.
        Services.AddMudServices();
        JSInterop.Mode = JSRuntimeMode.Loose;
        DefaultWaitTimeout = TimeSpan.FromSeconds(30);
    }

    public Task InitializeAsync()
    {
        // Select menus need a popover provider to render their options.
        Render<MudPopoverProvider>();
        return Task.CompletedTask;
    }

    Task IAsyncLifetime.DisposeAsync() => DisposeAllAsync();

    protected virtual Task DisposeAllAsync() => DisposeAsync().AsTask();

    /// <summary>
    /// Synchronous disposal is left empty, so all teardown goes through DisposeAsync.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
    }
}
