/*
 * Walks the worklog service through a round trip for one application. The host wires its own
 * SQLite DbContext and the library's services, and creates the schema. It then saves two worklogs
 * as a batch and one alone, pages, finds and deletes them, and prints each result.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Framework.Business;
using GALREVAN.ProjectManagement.Business;
using GALREVAN.ProjectManagement.Business.Models;
using GALREVAN.ProjectManagement.DB;
using GALREVAN.ProjectManagement.Entities;

// The host's part: its own DbContext on SQLite, then the library's registration.
var configuration = new ConfigurationBuilder().Build();
var services = new ServiceCollection();
services.AddDbContext<ProjectMngDbContext>(o => o.UseSqlite("Data Source=worklogs.db"));
services.RegisterProjectManagementWorklogServiceComponents(configuration);

using var provider = services.BuildServiceProvider();
// AddDbContext registers the context as scoped, so the context and the service are resolved from
// this scope, not from the root provider.
using var scope = provider.CreateScope();
// EnsureCreated builds the tables from the model when worklogs.db has none; no migrations run.
scope.ServiceProvider.GetRequiredService<ProjectMngDbContext>().Database.EnsureCreated();
var service = scope.ServiceProvider.GetRequiredService<IWorklogService>();

// A fresh application id each run keeps rows left in worklogs.db by earlier runs out of the
// queries below, since reads and deletes are scoped to one application.
var applicationId = Guid.NewGuid();
var task = Guid.NewGuid();
var actor = new RequestUser { UserId = Guid.NewGuid() };

var batch = await service.SaveAsync(applicationId, new[]
{
    new PmWorklog { RelatedObjectId = task, ActorUsername = "ann" },
    new PmWorklog { RelatedObjectId = task, ActorUsername = "bob" },
}, actor);
Print("Saved in one batch:", batch);
var single = await service.SaveAsync(applicationId, new PmWorklog { RelatedObjectId = Guid.NewGuid(), ActorUsername = "cy" }, actor);
Print("Saved alone:", new[] { single });

// Only ann's and bob's entries share this task; cy's got its own new Guid. No paging is given, so
// the defaults page size 20 and page 1 apply.
var page = await service.GetAllAsync(applicationId, new WorklogQueryModel { RelatedObjectId = task });
Print($"Page {page.CurrentPage} of worklogs on {task}, {page.TotalCount} in all:", page.Items);
Print($"Found #{single.Id}:", new[] { await service.FindAsync(applicationId, single.Id) });

// long.MaxValue is no row of this application, so only the first id is deleted.
Print($"Deleted, asked for #{single.Id} and #{long.MaxValue}:", await service.DeleteManyAsync(applicationId, new[] { single.Id, long.MaxValue }, actor));

static void Print(string title, IEnumerable<PmWorklog> worklogs)
{
    Console.WriteLine(title);
    foreach (var w in worklogs)
    {
        Console.WriteLine($"  #{w.Id} on {w.RelatedObjectId} by {w.ActorUserId} ({w.ActorUsername}) at {w.CreatedOnDate:u}");
    }
}
