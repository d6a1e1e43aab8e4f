/*
 * Passes each worklog operation through to IWorklogRepository, adding only the step of reducing
 * the requesting user to its UserId for saves.
 */
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.ProjectManagement.Business.Models;
using GALREVAN.ProjectManagement.Entities;

namespace GALREVAN.ProjectManagement.Business;

public class WorklogService : IWorklogService
{
    private readonly IWorklogRepository _worklogRepository;

    public WorklogService(IWorklogRepository worklogRepository)
    {
        _worklogRepository = worklogRepository;
    }

    public async Task<Pagination<PmWorklog>> GetAllAsync(Guid applicationId, WorklogQueryModel queryModel)
    {
        return await _worklogRepository.GetAllAsync(applicationId, queryModel);
    }

    public async Task<PmWorklog> FindAsync(Guid applicationId, long worklogId)
    {
        return await _worklogRepository.FindAsync(applicationId, worklogId);
    }

    public async Task<PmWorklog> SaveAsync(Guid applicationId, PmWorklog worklog, RequestUser actor)
    {
        // Routes through the batch overload below; null when the repository skips the entry.
        return (await SaveAsync(applicationId, new PmWorklog[] { worklog }, actor)).FirstOrDefault();
    }

    public async Task<IEnumerable<PmWorklog>> SaveAsync(Guid applicationId, IEnumerable<PmWorklog> worklogs, RequestUser actor)
    {
        // actor.UserId is passed as actorId, which the repository writes onto every new or updated
        // entry when not null.
        return await _worklogRepository.SaveAsync(applicationId, worklogs, actor.UserId);
    }

    public async Task<IEnumerable<PmWorklog>> DeleteManyAsync(Guid applicationId, long[] deleteIds, RequestUser actor)
    {
        // Deletes only rows of this application; ids elsewhere are ignored.
        return await _worklogRepository.DeleteManyAsync(applicationId, deleteIds);
    }
}
