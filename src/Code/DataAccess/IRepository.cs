using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Linq.Dynamic;
using HelloWorld.Code.DataAccess.Paging;
using System.Data.Entity.Core.Objects;

namespace HelloWorld.Code.DataAccess
{
    /// <summary>
    /// Generic repository for working with linq to entities
    /// </summary>
    /// <typeparam name="T">Type of the base entity set</typeparam>
    public interface IRepository<T> where T : class
    {        
        /// <summary>
        /// Searches the entities set by filters, orderings and includes and returns a paginated list of results
        /// </summary>
        /// <param name="filters">Filters expression to be applyed in the where operation of entity framework</param>
        /// <param name="sorting">Order expression to be applyed in the order operation of entity framework</param>
        /// <param name="includeList">Inlcudes to be applyed in the include operations of the entity framework</param>
        /// <param name="currentPageNumber">Current page number wanted</param>
        /// <param name="pageSize">Size of the page wanted</param>
        IPagedList<T> Search(Expression<Func<T, bool>> filters, string sorting, List<string> includeList, int currentPageNumber, int pageSize);

        /// <summary>
        /// Searches the entities set by filters, orderings and includes and returns the list of results
        /// </summary>
        /// <param name="filters">Filters expression to be applyed in the where operation of entity framework</param>
        /// <param name="sorting">Order expression to be applyed in the order operation of entity framework</param>
        /// <param name="includeList">Inlcudes to be applyed in the include operations of the entity framework</param>
        IList<T> Search(Expression<Func<T, bool>> filters, string sorting, List<string> includeList);

        /// <summary>
        /// Gets an entity by Id
        /// </summary>
        /// <param name="id">Primary key value needed for the base type generic repository</param>
        T GetById(object id);

        /// <summary>
        /// Inserts the given entity into its entity set and saves changes into database.
        /// </summary>
        void Insert(T entity);

        /// <summary>
        /// Saves the changes made in given entity into database.
        /// </summary>
        void Update(T entity);

        /// <summary>
        /// Removes the given entity from its entity set and updatess database.
        /// </summary>
        void Delete(T entity);

        /// <summary>
        /// Removes the entity with the given key from its entity set and updates database.
        /// </summary>
        /// <param name="id">Identifier for searching the element to delete</param>
        void Delete(object id);
    }
}
