// Stands in for the unpublished GALREVAN framework: the user a request is made for.
namespace GALREVAN.Framework.Business;

public class RequestUser
{
    public Guid UserId { get; set; }
}
