// Stands in for the unpublished GALREVAN framework: paging a query on the database.
using System.Linq.Dynamic.Core;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Common;

namespace GALREVAN.Framework.DB.Extensions;

public static class QueryableExtensions
{
    public static async Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> query, int currentPage, int pageSize, string sortField)
    {
        // "-Name" orders by Name descending; an empty field keeps the query's own order.
        if (!string.IsNullOrEmpty(sortField))
        {
            query = sortField.StartsWith('-') ? query.OrderBy(sortField[1..] + " desc") : query.OrderBy(sortField);
        }

        return new Pagination<T>
        {
            TotalCount = await query.CountAsync(),
            Items = await query.Skip((currentPage - 1) * pageSize).Take(pageSize).ToListAsync(),
            CurrentPage = currentPage,
            PageSize = pageSize,
        };
    }
}
