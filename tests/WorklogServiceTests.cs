/*
 * Tests the worklog service and repository against an in-memory SQLite database, wired the way a
 * host wires it. Each test instance seeds three rows in App and one in OtherApp. The tests check
 * that reads, saves and deletes stay within the given application, and how filters, sorting and
 * paging shape a list.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Framework.Business;
using GALREVAN.ProjectManagement.Business.Models;
using GALREVAN.ProjectManagement.DB;
using GALREVAN.ProjectManagement.Entities;
using Xunit;

namespace GALREVAN.ProjectManagement.Business.Tests;

// Wired as a host does: its own DbContext on SQLite, then the library's registration.
public sealed class WorklogServiceTests : IDisposable
{
    /// <summary>
    /// Task1 and Ann appear in both applications, so a wrong result would show a row from across
    /// the application boundary.
    /// </summary>
    private static readonly Guid App = Guid.NewGuid(), OtherApp = Guid.NewGuid(), Task1 = Guid.NewGuid(), Ann = Guid.NewGuid(), Bob = Guid.NewGuid();
    /// <summary>
    /// An in-memory SQLite database lives only while its connection stays open, so it is opened in
    /// the constructor, shared with the DbContext and disposed last.
    /// </summary>
    private readonly SqliteConnection _connection = new("DataSource=:memory:");
    private readonly ServiceProvider _provider;
    private readonly IServiceScope _scope;
    private readonly IWorklogService _service;
    private readonly RequestUser _actor = new() { UserId = Guid.NewGuid() };

    public WorklogServiceTests()
    {
        _connection.Open();
        var services = new ServiceCollection();
        services.AddDbContext<ProjectMngDbContext>(o => o.UseSqlite(_connection));
        services.RegisterProjectManagementWorklogServiceComponents(new ConfigurationBuilder().Build());
        _provider = services.BuildServiceProvider();
        _scope = _provider.CreateScope();
        var db = _scope.ServiceProvider.GetRequiredService<ProjectMngDbContext>();
        db.Database.EnsureCreated();
        // Days 1, 3 and 2 give App's rows the newest-first order 2, 3, 1; row 4 matches Task1 and
        // Ann but belongs to OtherApp.
        db.Worklogs.AddRange(
            Row(1, App, Task1, Ann, "ann", 1),
            Row(2, App, Task1, Bob, "bob", 3),
            Row(3, App, Guid.Empty, Ann, "ann", 2),
            Row(4, OtherApp, Task1, Ann, "ann", 4));
        db.SaveChanges();
        _service = _scope.ServiceProvider.GetRequiredService<IWorklogService>();
    }

    public void Dispose()
    {
        _scope.Dispose();
        _provider.Dispose();
        _connection.Dispose();
    }

    /// <summary>
    /// day is the day of the month for CreatedOnDate, which fixes the rows' date order.
    /// </summary>
    private static PmWorklog Row(long id, Guid app, Guid related, Guid user, string name, int day) =>
        new() { Id = id, ApplicationId = app, RelatedObjectId = related, ActorUserId = user, ActorUsername = name, CreatedOnDate = new DateTime(2026, 1, day) };

    private async Task<long[]> Ids(WorklogQueryModel q) => (await _service.GetAllAsync(App, q)).Items.Select(x => x.Id).ToArray();

    [Theory]
    [InlineData(null)]
    [InlineData("-LastModifiedOnDate")]
    public async Task ListsOwnApplicationNewestFirstAndWritesPagingDefaultsBack(string? sort)
    {
        var q = new WorklogQueryModel { Sort = sort };
        var page = await _service.GetAllAsync(App, q);

        // With no sort, or a descending sort on LastModifiedOnDate, which PmWorklog lacks, the
        // rows come back newest CreatedOnDate first.
        Assert.Equal(new long[] { 2, 3, 1 }, page.Items.Select(x => x.Id));
        Assert.Equal(3, page.TotalCount);
        // The defaults, page size 20 and page 1, are written back into the query object passed in.
        Assert.Equal((20, 1), (q.PageSize, q.CurrentPage));
    }

    [Fact]
    public async Task FiltersApplyOnlyWhenGiven()
    {
        Assert.Equal(new long[] { 2, 1 }, await Ids(new() { RelatedObjectId = Task1 }));
        Assert.Equal(new long[] { 3, 1 }, await Ids(new() { ActorUserIds = new() { Ann } }));
        Assert.Equal(new long[] { 2 }, await Ids(new() { ActorUsernames = new() { "bob" } }));
        // An empty Guid and empty lists count as no filter, so all three App rows come back.
        Assert.Equal(new long[] { 2, 3, 1 }, await Ids(new() { RelatedObjectId = Guid.Empty, ActorUserIds = new(), ActorUsernames = new() }));
    }

    [Fact]
    public async Task SortsByNamedFieldAndPages()
    {
        // CreatedOnDate ascending gives days 1, 2, 3, which are ids 1, 3, 2; a leading minus
        // reverses the order, so -Id gives 3, 2, 1.
        Assert.Equal(new long[] { 1, 3, 2 }, await Ids(new() { Sort = "CreatedOnDate" }));
        Assert.Equal(new long[] { 3, 2, 1 }, await Ids(new() { Sort = "-Id" }));

        // Page 2 of size 2 skips (2 - 1) * 2 = 2 of ids 1, 2, 3 and keeps 3, while TotalCount
        // still counts all three matches.
        var page = await _service.GetAllAsync(App, new() { Sort = "Id", PageSize = 2, CurrentPage = 2 });
        Assert.Equal(new long[] { 3 }, page.Items.Select(x => x.Id));
        Assert.Equal((3, 2, 2), (page.TotalCount, page.CurrentPage, page.PageSize));
    }

    [Fact]
    public async Task FindsOnlyWithinTheApplication()
    {
        Assert.Equal("bob", (await _service.FindAsync(App, 2)).ActorUsername);
        // Row 4 exists, but in OtherApp, so the lookup yields null.
        Assert.Null(await _service.FindAsync(App, 4));
    }

    [Fact]
    public async Task SavesOneNewEntryOnBehalfOfTheActor()
    {
        // The entity names OtherApp, yet the saved row is expected in App, with the actor's id as
        // ActorUserId and a creation time close to now.
        var saved = await _service.SaveAsync(App, new PmWorklog { ApplicationId = OtherApp, RelatedObjectId = Task1, ActorUsername = "cy" }, _actor);

        var found = await _service.FindAsync(App, saved.Id);
        Assert.Equal((App, _actor.UserId, "cy"), (found.ApplicationId, found.ActorUserId, found.ActorUsername));
        Assert.True(found.CreatedOnDate > DateTime.UtcNow.AddMinutes(-1));
    }

    [Fact]
    public async Task BatchSaveUpdatesOwnRowsAndSkipsOthers()
    {
        var repository = _scope.ServiceProvider.GetRequiredService<IWorklogRepository>();
        var saved = await repository.SaveAsync(App, new[]
        {
            new PmWorklog { Id = 1, ApplicationId = OtherApp, RelatedObjectId = Guid.Empty, ActorUserId = Bob, ActorUsername = "bob" },
            new PmWorklog { Id = 4, ActorUsername = "mallory" },
            new PmWorklog { Id = 99, ActorUsername = "ghost" },
        }, null);

        var row = Assert.Single(saved);
        // Row 1 takes the batch's RelatedObjectId, ActorUserId and username but keeps App and its
        // original CreatedOnDate; OtherApp's row 4 and the unknown id 99 are left out.
        Assert.Equal((1L, App, Guid.Empty, Bob, "bob", new DateTime(2026, 1, 1)),
            (row.Id, row.ApplicationId, row.RelatedObjectId, row.ActorUserId, row.ActorUsername, row.CreatedOnDate));
        Assert.Equal("ann", (await _service.FindAsync(OtherApp, 4)).ActorUsername);
        // A single save whose id belongs to another application returns null.
        Assert.Null(await _service.SaveAsync(App, new PmWorklog { Id = 4 }, _actor));
        Assert.Equal(_actor.UserId, (await _service.SaveAsync(App, new PmWorklog { Id = 2 }, _actor)).ActorUserId);
    }

    [Fact]
    public async Task DeletesOnlyTheApplicationsRows()
    {
        // Only id 1 is App's; 4 belongs to OtherApp and 99 does not exist, so only the row
        // actually deleted is returned.
        var deleted = await _service.DeleteManyAsync(App, new long[] { 1, 4, 99 }, _actor);

        Assert.Equal(new long[] { 1 }, deleted.Select(x => x.Id));
        Assert.Null(await _service.FindAsync(App, 1));
        Assert.NotNull(await _service.FindAsync(OtherApp, 4));
    }
}
