/*
 * Keeps the contact reason list in the ASP.NET cache under one key. A miss or reload = true
 * reloads the list from the database. The list is read in full before its short-lived context is
 * disposed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using HelloWorld.Code.DataAccess;

namespace HelloWorld.Code.Util
{
    /// <summary>
    /// Keeps lookup data of the database in the ASP.NET cache.
    /// </summary>
    public static class CacheManager
    {
        public static List<ContactReason> GetContactReasons(bool reload)
        {
            var reasons = HttpRuntime.Cache["ContactReasons"] as List<ContactReason>;
            if (reasons == null || reload)
            {
                using (var context = new MvcDemoEntities())
                {
                    reasons = context.ContactReasons.ToList();
                }
                HttpRuntime.Cache["ContactReasons"] = reasons;
            }
            return reasons;
        }
    }
}
