// Stands in for the unpublished GALREVAN framework: paging request and one page of results.
namespace GALREVAN.Framework.Common;

public class PaginationRequest
{
    public int? PageSize { get; set; }
    public int? CurrentPage { get; set; }
    public string? Sort { get; set; }
}

public class Pagination<T>
{
    public List<T> Items { get; set; } = new();
    /// <summary>
    /// The number of matching rows before paging.
    /// </summary>
    public int TotalCount { get; set; }
    public int CurrentPage { get; set; }
    public int PageSize { get; set; }
}
