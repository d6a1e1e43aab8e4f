/*
 * Declares the worklog operations callers use, taking the requesting user instead of a bare id;
 * WorklogService implements it by delegating to IWorklogRepository.
 */
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.ProjectManagement.Business.Models;
using GALREVAN.ProjectManagement.Entities;

namespace GALREVAN.ProjectManagement.Business;

public interface IWorklogService
{
    Task<Pagination<PmWorklog>> GetAllAsync(Guid applicationId, WorklogQueryModel queryModel);
    Task<PmWorklog> FindAsync(Guid applicationId, long worklogId);
    /// <summary>
    /// Returns null when the entry's id is non-zero but not found in the application.
    /// </summary>
    Task<PmWorklog> SaveAsync(Guid applicationId, PmWorklog worklog, RequestUser actor);
    Task<IEnumerable<PmWorklog>> SaveAsync(Guid applicationId, IEnumerable<PmWorklog> worklogs, RequestUser actor);
    Task<IEnumerable<PmWorklog>> DeleteManyAsync(Guid applicationId, long[] deleteIds, RequestUser actor);
}
