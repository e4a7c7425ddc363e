using System.Collections.Generic;

namespace HelloWorld.Code.DataAccess.Paging
{
    /// <summary>
    /// Holds one page of results plus the totals needed for page navigation; for example, 45 items
    /// with a page size of 10 give 5 pages.
    /// </summary>
    public interface IPagedList<T>
    {
        /// <summary>
        /// Page size value
        /// </summary>
        int PageSize { get; }

        /// <summary>
        /// Total number of items
        /// </summary>
        int TotalNumberOfItems { get; }

        /// <summary>
        /// Items in current page
        /// </summary>
        IList<T> CurrentPage { get; }

        /// <summary>
        /// Current page number
        /// </summary>
        int CurrentPageNumber { get; }

        /// <summary>
        /// Total number of pages. 
        /// </summary>
        int TotalNumberOfPages { get; }
    }
}
