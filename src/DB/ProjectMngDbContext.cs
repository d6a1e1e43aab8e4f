using Microsoft.EntityFrameworkCore;
using GALREVAN.ProjectManagement.Entities;

namespace GALREVAN.ProjectManagement.DB;

/// <summary>
/// The host registers it with its own provider through AddDbContext.
/// </summary>
public class ProjectMngDbContext : DbContext
{
    public ProjectMngDbContext(DbContextOptions<ProjectMngDbContext> options) : base(options)
    {
    }

    public DbSet<PmWorklog> Worklogs => Set<PmWorklog>();
}
