/*
 * Declares storage for worklog entries, with every read, save and delete scoped by an application
 * id; WorklogRepository implements it over the database.
 */
using GALREVAN.Framework.Common;
using GALREVAN.ProjectManagement.Business.Models;
using GALREVAN.ProjectManagement.Entities;

namespace GALREVAN.ProjectManagement.Business;

public interface IWorklogRepository
{
    Task<Pagination<PmWorklog>> GetAllAsync(Guid applicationId, WorklogQueryModel queryModel);
    Task<PmWorklog> FindAsync(Guid applicationId, long worklogId);
    Task<PmWorklog> SaveAsync(Guid applicationId, PmWorklog worklog, Guid actorId);
    /// <summary>
    /// A null actorId keeps each entry's own actor user id.
    /// </summary>
    Task<IEnumerable<PmWorklog>> SaveAsync(Guid applicationId, IEnumerable<PmWorklog> worklogs, Guid? actorId);
    Task<IEnumerable<PmWorklog>> DeleteManyAsync(Guid applicationId, long[] deleteIds);
}
