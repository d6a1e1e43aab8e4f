/*
 * Paging request with optional worklog filters; nulls, empty lists and an empty RelatedObjectId
 * are ignored.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.ProjectManagement.Business.Models;

public class WorklogQueryModel : PaginationRequest
{
    public virtual Guid? RelatedObjectId { get; set; }
    public List<Guid>? ActorUserIds { get; set; }
    public List<string>? ActorUsernames { get; set; }
}
