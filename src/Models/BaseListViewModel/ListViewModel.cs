/*
 * Base for list pages that read paging, sorting and filters from the request. SetParameters fills
 * the page number, the sort and the filters, with request values taking priority over the defaults
 * it is given. A subclass turns the filter values into FilterExpression. SortExpression and
 * IncludeList are in the form Repository.Search expects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using HelloWorld.Code.DataAccess.Paging;

namespace HelloWorld.Models.BaseListViewModel
{
    /// <summary>
    /// A paged, sorted and filtered list of T. The request names are "page", "sort", "dir" and
    /// the names of the available filters.
    /// </summary>
    public abstract class ListViewModel<T> : IListViewModel
    {
        /// <summary>
        /// Starts empty, so GetFilters gives an empty list before SetParameters runs.
        /// </summary>
        private List<ListViewFilter> _filters = new List<ListViewFilter>();

        protected ListViewModel(params string[] filterNames)
        {
            PageSize = 10;
            IncludeList = new List<string>();
            FilterNames = filterNames;
        }

        public int PageSize { get; set; }
        public int CurrentPageNumber { get; set; }
        public string SortColumn { get; set; }
        public ListSortDirection SortDirection { get; set; }
        public List<string> IncludeList { get; private set; }
        public string[] FilterNames { get; private set; }
        public IPagedList<T> Items { get; set; }

        public string SortExpression
        {
            // Yields a System.Linq.Dynamic order string, for example "Role descending", or just
            // "Role" for ascending.
            get { return SortColumn + (SortDirection == ListSortDirection.Descending ? " descending" : ""); }
        }

        /// <summary>
        /// The where expression of the applied filters.
        /// </summary>
        public abstract Expression<Func<T, bool>> FilterExpression { get; }

        public List<ListViewFilter> GetFilters()
        {
            return _filters;
        }

        public void SetFilters(List<ListViewFilter> filters)
        {
            // Drops filters whose name is not in FilterNames and those whose value is blank, so a
            // UserName of " " is no filter at all.
            _filters = filters.Where(f => FilterNames.Contains(f.Name) && !string.IsNullOrWhiteSpace(f.Value)).ToList();
        }

        public string GetFilterValue(string name)
        {
            // Returns null when the filter is absent, which subclasses read as "don't filter".
            // Otherwise it returns the value trimmed.
            return _filters.Where(f => f.Name == name).Select(f => f.Value.Trim()).FirstOrDefault();
        }

        public void SetParameters(int currentPageNumber, string sortColumn, string sortDirection, NameValueCollection requestParameters)
        {
            int page;
            // A missing or non-numeric "page" falls back to the given default.
            CurrentPageNumber = int.TryParse(requestParameters["page"], out page) ? page : currentPageNumber;
            SortColumn = requestParameters["sort"] ?? sortColumn;
            // The direction is parsed ignoring case, so "descending" and "Descending" both work. A
            // value that is not a ListSortDirection name throws.
            SortDirection = (ListSortDirection)Enum.Parse(typeof(ListSortDirection), requestParameters["dir"] ?? sortDirection, true);
            SetFilters(FilterNames.Select(n => new ListViewFilter { Name = n, Value = requestParameters[n] }).ToList());
        }
    }
}
