/*
 * Cuts one page out of a query and keeps the totals needed for page links. The constructor runs a
 * count and then a page query against the source, so the object is a snapshot of that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HelloWorld.Code.DataAccess.Paging
{
    /// <summary>
    /// One page of an ordered query, with the totals needed for page navigation.
    /// </summary>
    public class PagedList<T> : IPagedList<T>
    {
        public PagedList(IQueryable<T> source, int currentPageNumber, int pageSize)
        {
            PageSize = pageSize;
            CurrentPageNumber = currentPageNumber;
            TotalNumberOfItems = source.Count();
            // Page numbers start at 1. For 45 items, size 10 and page 5, the page count is
            // Ceiling(4.5) = 5 and Skip(40) leaves items 41 to 45. An empty source gives 0 pages.
            TotalNumberOfPages = (int)Math.Ceiling(TotalNumberOfItems / (double)pageSize);
            CurrentPage = source.Skip((currentPageNumber - 1) * pageSize).Take(pageSize).ToList();
        }

        public int PageSize { get; private set; }
        public int TotalNumberOfItems { get; private set; }
        public IList<T> CurrentPage { get; private set; }
        public int CurrentPageNumber { get; private set; }
        public int TotalNumberOfPages { get; private set; }
    }
}
