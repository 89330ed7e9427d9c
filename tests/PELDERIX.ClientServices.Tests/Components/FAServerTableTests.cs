/*
 * Drives FAServerTable with a local ServerData callback in place of a server. The tests check that
 * the requested page size, the returned rows and the reported total reach the table, and that
 * UpdateTable fetches again.
 */
using MudBlazor;
using PELDERIX.Components;

namespace PELDERIX.ClientServices.Tests.Components;

public class FAServerTableTests : MudTestContext
{
    public record Row(string Name);

    [Fact]
    public void Shows_the_rows_and_total_that_the_callers_ServerData_returns()
    {
        TableState? asked = null;
        // Records the TableState the table passes in, so the test can check the requested page
        // size.
        Task<TableData<Row>> ServerData(TableState state)
        {
            asked = state;
            return Task.FromResult(new TableData<Row> { Items = [new("Acme"), new("Globex")], TotalItems = 42 });
        }

        var table = Render<FAServerTable<Row>>(ps => ps
            .Add(t => t.ServerData, ServerData)
            .Add(t => t.RowsPerPage, 25)
            .Add(t => t.HeaderContent, "<th>Name</th>")
            .Add(t => t.RowTemplate, row => $"<td class=\"name\">{row.Name}</td>"));

        table.WaitForAssertion(() => Assert.Equal(["Acme", "Globex"], table.FindAll("td.name").Select(td => td.TextContent)));
        Assert.Equal(25, asked!.PageSize);
        // The pager shows TotalItems, not the two returned rows: at 25 per page with 42 in total,
        // the first page reads 1-25 of 42.
        Assert.Contains("1-25 of 42", table.Markup);
    }

    [Fact]
    public async Task UpdateTable_asks_the_server_again()
    {
        var calls = 0;
        var table = Render<FAServerTable<Row>>(ps => ps
            .Add(t => t.ServerData, _ => Task.FromResult(new TableData<Row> { Items = [new($"call {++calls}")], TotalItems = 1 }))
            .Add(t => t.HeaderContent, "<th>Name</th>")
            .Add(t => t.RowTemplate, row => $"<td class=\"name\">{row.Name}</td>"));
        table.WaitForAssertion(() => Assert.Equal("call 1", table.Find("td.name").TextContent));

        // UpdateTable runs through InvokeAsync so it executes on the renderer's dispatcher; the
        // row text then changes because the callback's counter went from 1 to 2.
        await table.InvokeAsync(table.Instance.UpdateTable);

        table.WaitForAssertion(() => Assert.Equal("call 2", table.Find("td.name").TextContent));
    }
}
