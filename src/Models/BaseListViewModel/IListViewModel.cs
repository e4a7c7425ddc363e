using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace HelloWorld.Models.BaseListViewModel
{
    /// <summary>
    /// Defines a list view model that holds a paged, sorted and filtered list of entities
    /// </summary>
    public interface IListViewModel
    {
        /// <summary>
        /// represents the page size of the list
        /// </summary>
        int PageSize { get; set; }

        /// <summary>
        /// represents the current page number of the list
        /// </summary>
        int CurrentPageNumber { get; set; }

        /// <summary>
        /// Represents the sortin column of the list
        /// </summary>
        string SortColumn { get; set; }

        /// <summary>
        /// Represents the sorting direction of the list
        /// </summary>
        ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// the order expression evaluated by using the Dynamic Linq library 
        /// </summary>
        string SortExpression { get; }

        /// <summary>
        /// The includes needed for eager loading when getting the list of entities.
        /// </summary>
        List<string> IncludeList { get; }

        /// <summary>
        /// Gets a list with the applied filters in the list view
        /// </summary>
        List<ListViewFilter> GetFilters();

        /// <summary>
        /// Sets the filters by asigning the available list of filters and setting the applied filters 
        /// based on the given filter list argument
        /// </summary>
        void SetFilters(List<ListViewFilter> filters);

        /// <summary>
        /// Sets the pagination and sorting parameters by the standard values and the request names in the parameter collection
        /// </summary>
        /// <param name="currentPageNumber">default value for current page</param>
        /// <param name="sortColumn">default value for sort column</param>
        /// <param name="sortDirection">defalt value for the sort direction</param>
        /// <param name="requestParameters">The request parameters from the Model binding operation fromt he MVC Controller</param>
        void SetParameters(int currentPageNumber, string sortColumn, string sortDirection, NameValueCollection requestParameters);
    }
}
