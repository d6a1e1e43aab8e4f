/*
 * One worklog row, stored through ProjectMngDbContext.Worklogs; ApplicationId names the
 * application the row belongs to.
 */
namespace GALREVAN.ProjectManagement.Entities;

public class PmWorklog
{
    public long Id { get; set; }
    public Guid ApplicationId { get; set; }
    public Guid RelatedObjectId { get; set; }
    public Guid ActorUserId { get; set; }
    public string ActorUsername { get; set; } = string.Empty;
    public DateTime CreatedOnDate { get; set; }
}
