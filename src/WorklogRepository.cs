/*
 * Stores and reads worklog entries through the Entity Framework context, restricting every query
 * to the given application id. Listing chains optional filters onto one query and hands it to the
 * paging helper with a sort string. Saving treats id 0 as new and other ids as updates of rows
 * loaded in one batch, all committed by a single SaveChangesAsync.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.DB.Extensions;
using GALREVAN.ProjectManagement.Business.Models;
using GALREVAN.ProjectManagement.DB;
using GALREVAN.ProjectManagement.Entities;

namespace GALREVAN.ProjectManagement.Business;

public partial class WorklogRepository : IWorklogRepository
{
    private readonly ProjectMngDbContext _dbContext;

    public WorklogRepository(ProjectMngDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// Null when the id is absent or belongs to another application.
    /// </summary>
    public async Task<PmWorklog> FindAsync(Guid applicationId, long worklogId)
    {
        return await _dbContext.Worklogs
            .FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.Id == worklogId);
    }

    public async Task<Pagination<PmWorklog>> GetAllAsync(Guid applicationId, WorklogQueryModel q)
    {
        // Defaults are written back into the caller's model: 20 per page, page 1.
        q.PageSize = q.PageSize ?? 20;
        q.CurrentPage = q.CurrentPage ?? 1;

        var query = _dbContext.Worklogs.Where(x => x.ApplicationId == applicationId);

        // Guid.Empty counts as no filter.
        if (q.RelatedObjectId != null && q.RelatedObjectId != Guid.Empty)
        {
            query = query.Where(x => x.RelatedObjectId == q.RelatedObjectId);
        }

        if (q.ActorUserIds != null && q.ActorUserIds.Any())
        {
            // Both actor filters narrow the query, so an entry must match each list that is given.
            query = query.Where(x => q.ActorUserIds.Contains(x.ActorUserId));
        }

        if (q.ActorUsernames != null && q.ActorUsernames.Any())
        {
            query = query.Where(x => q.ActorUsernames.Contains(x.ActorUsername));
        }

        var sortField = string.Empty;
        // A blank sort or "-LastModifiedOnDate" orders by CreatedOnDate descending and passes an
        // empty sort string; other values go to GetPagedAsync unchanged.
        if (string.IsNullOrWhiteSpace(q.Sort) || q.Sort.Equals("-LastModifiedOnDate"))
        {
            query = query.OrderByDescending(x => x.CreatedOnDate);
        }
        else
        {
            sortField = q.Sort;
        }

        return await query.GetPagedAsync(q.CurrentPage.Value, q.PageSize.Value, sortField);
    }

    public async Task<PmWorklog> SaveAsync(Guid applicationId, PmWorklog worklog, Guid actorId)
    {
        // Null when the batch skips the entry.
        return (await SaveAsync(applicationId, new PmWorklog[] { worklog }, actorId)).FirstOrDefault();
    }

    public async Task<IEnumerable<PmWorklog>> SaveAsync(Guid applicationId, IEnumerable<PmWorklog> worklogs, Guid? actorId)
    {
        // Id 0 adds a new entry; another id updates that row of this application only, and ids
        // that are not in it are silently skipped, as DeleteManyAsync drops them.
        var ids = worklogs.Select(x => x.Id).Where(id => id != 0).ToArray();
        // One query loads every row to update, keyed by id for lookup in the loop.
        var existing = await _dbContext.Worklogs.Where(p => p.ApplicationId == applicationId && ids.Contains(p.Id)).ToDictionaryAsync(p => p.Id);
        var saved = new List<PmWorklog>();
        foreach (var item in worklogs)
        {
            if (item.Id == 0)
            {
                item.ApplicationId = applicationId;
                item.CreatedOnDate = DateTime.UtcNow;
                // A non-null actorId overrides the entry's own actor.
                item.ActorUserId = actorId ?? item.ActorUserId;
                _dbContext.Worklogs.Add(item);
                saved.Add(item);
            }
            else if (existing.TryGetValue(item.Id, out var row))
            {
                // Only these three fields are copied; for a repeated id the later item wins and
                // the row is returned twice.
                row.RelatedObjectId = item.RelatedObjectId;
                row.ActorUserId = actorId ?? item.ActorUserId;
                row.ActorUsername = item.ActorUsername;
                saved.Add(row);
            }
        }

        await _dbContext.SaveChangesAsync();
        return saved;
    }

    public async Task<IEnumerable<PmWorklog>> DeleteManyAsync(Guid applicationId, long[] deleteIds)
    {
        // Ids of other applications or absent rows are ignored; only found rows are removed and
        // returned.
        var deleted = await _dbContext.Worklogs.Where(p => p.ApplicationId == applicationId && deleteIds.Contains(p.Id)).ToListAsync();
        _dbContext.Worklogs.RemoveRange(deleted);

        await _dbContext.SaveChangesAsync();
        return deleted;
    }
}
