/*
 * Maps the default route and swaps the principal on each signed-in request. After the forms module
 * has set a FormsIdentity, the handler replaces the principal with a CustomPrincipal built from
 * the ticket. This is what lets controllers call ToCustomPrincipal.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using HelloWorld.Code.Security;

namespace HelloWorld
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "UserControls", action = "PartialViewExample", id = UrlParameter.Optional });
        }

        /// <summary>
        /// Replaces the forms principal of a signed-in request with the CustomPrincipal of its ticket.
        /// </summary>
        public void Application_PostAuthenticateRequest()
        {
            HttpContext context = HttpContext.Current;
            // Anonymous requests, or ones with a non-forms identity, keep their principal
            // unchanged.
            var identity = context.User == null ? null : context.User.Identity as FormsIdentity;
            if (identity != null)
                context.User = new CustomPrincipal(new CustomIdentity(identity.Ticket));
        }
    }
}
