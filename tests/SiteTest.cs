/*
 * Gives each test a fresh database and a controller wired to a real HttpContext. The constructor
 * points the data directory at a new temp folder and runs the seed script, and Count reads results
 * back with raw SQL. SignedIn builds a principal in the same "id|role" form the log-on cookie
 * uses. Start sets HttpContext.Current, the shared static that Global.asax reads, and Bind runs
 * MVC's model binding so validation errors land in the controller's ModelState. Tests run one at a
 * time because the data directory and HttpContext.Current are shared by the whole process.
 */
using System;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using HelloWorld.Code.DataAccess;
using HelloWorld.Code.Security;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HelloWorld.Tests
{
    // Each test gets its own database from src/App_Data/MvcDemo.sql; controllers get a real HttpContext.
    public abstract class SiteTest
    {
        protected SiteTest()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // A connection string that uses |DataDirectory| then resolves to this new folder, so
            // every test gets its own database file.
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            // Sets the application virtual path to "/" so ASP.NET code that reads it works without
            // a web server.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            using (var context = new MvcDemoEntities())
                context.ExecuteStoreCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MvcDemo.sql")));
        }

        protected static long Count(string sql)
        {
            using (var context = new MvcDemoEntities())
                return context.ExecuteStoreQuery<long>(sql).Single();
        }

        protected static IPrincipal SignedIn(int userId, UserRole role)
        {
            // The name "x" doesn't matter here, since only the user data "id|role" is read by
            // CustomIdentity.
            return new CustomPrincipal(new CustomIdentity(new FormsAuthenticationTicket(1, "x", DateTime.Now, DateTime.Now.AddHours(1), false, userId + "|" + (int)role)));
        }

        protected static T Start<T>(T controller, IPrincipal user = null, string query = "") where T : Controller
        {
            var http = new HttpContext(new HttpRequest("", "http://localhost/", query), new HttpResponse(TextWriter.Null)) { User = user };
            // HttpContext.Current is set as well, because Global.asax and the tests read the
            // request through it rather than through the controller.
            HttpContext.Current = http;
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(http), new RouteData(), controller);
            // A UrlHelper is needed for Url.IsLocalUrl in LogOn.
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext);
            return controller;
        }

        // Binds a posted form to T with the site's model binder, as a POST does.
        protected static T Bind<T>(Controller controller, string form)
        {
            var binding = new ModelBindingContext
            {
                ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, typeof(T)),
                ModelState = controller.ModelState,
                ValueProvider = new NameValueCollectionValueProvider(HttpUtility.ParseQueryString(form), CultureInfo.InvariantCulture)
            };
            // The registered binder also runs the validation attributes, such as the Required
            // rules from the metadata classes. Their errors go into controller.ModelState, as they
            // would on a POST.
            return (T)ModelBinders.Binders.GetBinder(typeof(T)).BindModel(controller.ControllerContext, binding);
        }
    }
}
