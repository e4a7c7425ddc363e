/*
 * Wraps one entity set of a shared MvcDemoEntities context for searching, loading by key and
 * saving. Both Search overloads build the same query with Query, which adds includes, the filter
 * and a dynamic sort string. The paged overload hands that query to PagedList, and the other one
 * materializes it whole. Insert, Update and Delete each call SaveChanges at once, so each call is
 * its own save. Every repository made on the same context shares that context's change tracker.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using HelloWorld.Code.DataAccess.Paging;

namespace HelloWorld.Code.DataAccess
{
    /// <summary>
    /// Repository over the entity set of T in the given MvcDemoEntities context.
    /// </summary>
    public class Repository<T> : IRepository<T> where T : class
    {
        private readonly MvcDemoEntities _context;
        private readonly ObjectSet<T> _set;

        public Repository(MvcDemoEntities context)
        {
            _context = context;
            _set = context.CreateObjectSet<T>();
        }

        public IPagedList<T> Search(Expression<Func<T, bool>> filters, string sorting, List<string> includeList, int currentPageNumber, int pageSize)
        {
            return new PagedList<T>(Query(filters, sorting, includeList), currentPageNumber, pageSize);
        }

        public IList<T> Search(Expression<Func<T, bool>> filters, string sorting, List<string> includeList)
        {
            return Query(filters, sorting, includeList).ToList();
        }

        private IQueryable<T> Query(Expression<Func<T, bool>> filters, string sorting, List<string> includeList)
        {
            ObjectQuery<T> query = _set;
            // includeList must not be null, so pass an empty list when nothing is to be loaded.
            // Each path such as "ShippingAddress" loads that navigation property along with the
            // results.
            foreach (string include in includeList)
                query = query.Include(include);
            // The sort string is parsed by System.Linq.Dynamic, so "UserName descending" sorts by
            // that property in reverse. Sorting here also gives PagedList's Skip a defined order.
            return query.Where(filters).OrderBy(sorting);
        }

        public T GetById(object id)
        {
            var entitySet = _set.EntitySet;
            // Builds a key from the qualified set name ("Container.Set") and the first key member
            // of the entity type. GetObjectByKey returns the tracked object if there is one and
            // otherwise queries the store. It throws when no row matches, and then Delete(id)
            // throws too.
            return (T)_context.GetObjectByKey(new EntityKey(entitySet.EntityContainer.Name + "." + entitySet.Name, entitySet.ElementType.KeyMembers[0].Name, id));
        }

        public void Insert(T entity)
        {
            _set.AddObject(entity);
            _context.SaveChanges();
        }

        public void Update(T entity)
        {
            // An entity that comes from outside this context is attached and saved as a whole.
            ObjectStateEntry entry;
            // An entity loaded through this context, as with GetById, is already tracked.
            // SaveChanges then writes only the properties that were changed.
            if (!_context.ObjectStateManager.TryGetObjectStateEntry(entity, out entry))
            {
                _set.Attach(entity);
                _context.ObjectStateManager.ChangeObjectState(entity, EntityState.Modified);
            }
            _context.SaveChanges();
        }

        public void Delete(T entity)
        {
            _set.DeleteObject(entity);
            _context.SaveChanges();
        }

        public void Delete(object id)
        {
            Delete(GetById(id));
        }
    }
}
