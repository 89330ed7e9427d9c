/*
 * Unit tests for shared library code: the Enumeration lookup over FAVariant, FluentValidation
 * validators bridged into Blazor's EditContext, single-property validation, and turning a table
 * request into a query string. Each test builds its inputs in memory and calls the library
 * directly.
 */
using FluentValidation;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using PELDERIX.Components.Utilities;
using PELDERIX.Library.Abstracts;
using PELDERIX.Library.Extensions.CustomMudBlazor.Requests;
using PELDERIX.Library.Extensions.CustomMudBlazor.Table;
using PELDERIX.Library.Validation;

namespace PELDERIX.ClientServices.Tests;

public class LibraryTests
{
    [Fact]
    public void Enumeration_finds_the_declared_instances()
    {
        // GetAll must yield exactly Primary, Secondary, Tertiary in that order. FromValue matches
        // the number, FromName matches the same text ToString returns, and an unmatched value such
        // as 0 throws rather than returning null.
        Assert.Equal([FAVariant.Primary, FAVariant.Secondary, FAVariant.Tertiary], Enumeration.GetAll<FAVariant>());
        Assert.Same(FAVariant.Secondary, Enumeration.FromValue<FAVariant>(2));
        Assert.Same(FAVariant.Tertiary, Enumeration.FromName<FAVariant>("tertiary-style"));
        Assert.Equal("primary-style", FAVariant.Primary.ToString());
        Assert.Throws<InvalidOperationException>(() => Enumeration.FromValue<FAVariant>(0));
    }

    public class Person
    {
        public string? Name { get; set; }
        public string? Email { get; set; }
    }

    public class PersonValidator : AbstractFormValidator<Person>
    {
        public PersonValidator()
        {
            RuleFor(p => p.Name).NotEmpty().WithMessage("Name is required");
            RuleFor(p => p.Email).EmailAddress().WithMessage("Email is not valid");
        }
    }

    [Fact]
    public async Task FrontEndValidation_puts_the_validators_messages_on_the_fields()
    {
        var person = new Person { Email = "not an email" };
        var context = new EditContext(person);
        var store = new ValidationMessageStore(context);

        // Run returns false and files each failing rule's message under its own field, so the
        // context can return it per property.
        Assert.False(await FrontEndValidation.Run(store, new PersonValidator(), person, context));
        Assert.Equal(["Name is required"], context.GetValidationMessages(() => person.Name));
        Assert.Equal(["Email is not valid"], context.GetValidationMessages(() => person.Email));

        // Revalidating only Name after fixing it clears that field's message and leaves the stale
        // Email message in place.
        person.Name = "Ann";
        await store.RunForProperty(new PersonValidator(), person, context, FieldIdentifier.Create(() => person.Name));
        Assert.Empty(context.GetValidationMessages(() => person.Name));
        Assert.Equal(["Email is not valid"], context.GetValidationMessages(() => person.Email));
    }

    [Fact]
    public async Task ValidateValue_gives_the_messages_of_one_property()
    {
        // Name is empty here too, yet only the Email message comes back, so only the named
        // property's rules are reported.
        var messages = await new PersonValidator().ValidateValue(new Person { Email = "x" }, nameof(Person.Email));

        Assert.Equal(["Email is not valid"], messages);
    }

    public class ClientSearch : BaseTableRequest
    {
        public string? SearchTerm { get; set; }
        public int? OfficeId { get; set; }
        public bool ShowMine { get; set; }
        public List<int> Years { get; set; } = [2023, 2024];
        public List<Person>? People { get; set; } = [new()];
    }

    [Fact]
    public void ToQueryString_sends_the_tables_state_and_the_set_filters()
    {
        // ToRequest copies page, size, sort label and direction into a new ClientSearch. In the
        // expected string the set filters come first, camel-cased and URL-encoded ("a b&c" becomes
        // a%20b%26c). The null OfficeId is left out, each Years item repeats its key, People does
        // not appear, and the table fields follow.
        var request = new TableState { Page = 2, PageSize = 25, SortLabel = "Name", SortDirection = SortDirection.Descending }.ToRequest<ClientSearch>();
        request.SearchTerm = "a b&c";
        request.ShowMine = true;

        Assert.Equal(
            "api/Client/ViewAll/V1?searchTerm=a%20b%26c&showMine=true&years=2023&years=2024&page=2&pageSize=25&sortLabel=Name&sortDirection=Descending",
            request.ToQueryString("api/Client/ViewAll/V1"));
        // A base that already has a query gets the parameters joined with an ampersand.
        Assert.StartsWith("x?a=1&searchTerm=", request.ToQueryString("x?a=1"));
    }
}
