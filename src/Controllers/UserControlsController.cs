/*
 * Serves the logged-in user's own data. Each action reads the user id from the current principal,
 * opens its own MvcDemoEntities context, and loads that user with both addresses eagerly included.
 * Address editing is a two-step exchange: the GET action returns an editable address partial, and
 * the POST action validates the input, copies the posted fields onto the stored address (or adds
 * the posted one when none exists), saves, and returns the same partial as read-only. The list
 * action builds a paged user list through the generic repository, using parameters from the query
 * string.
 */
using HelloWorld.Code.DataAccess;
using HelloWorld.Models;
using System;
using System.Data.Entity;
using System.Web.Mvc;
using HelloWorld.Code.Security;
using HelloWorld.Models.BaseListViewModel;
using HelloWorld.Models.ListViewModels;
using System.Linq;

namespace HelloWorld.Controllers
{ 
    [Authorize]
    public class UserControlsController : Controller
    {
        public ActionResult PartialViewExample()
        {
            int userId = HttpContext.User.ToCustomPrincipal().CustomIdentity.UserId;
            using (MvcDemoEntities context = new MvcDemoEntities())
            {
                // First throws when no user matches, so the principal's id must exist in Users.
                var user = context.Users.Include(u => u.ShippingAddress).Include(u => u.BillingAddress)
                    .First(u => u.UserId == userId);
                return View(user);
            }
        }

        [HttpGet]
        public ActionResult EditLoggedUserAddress(string type)
        {
            int userId = HttpContext.User.ToCustomPrincipal().CustomIdentity.UserId;
            using (MvcDemoEntities context = new MvcDemoEntities())
            {
                var user = context.Users.Include(u => u.ShippingAddress).Include(u => u.BillingAddress)
                                        .First(u => u.UserId == userId);

                // The match ignores case; any other type value, including null, selects the
                // billing address.
                Address address = string.Compare(type, "ShippingAddress", true) == 0 ? user.ShippingAddress : user.BillingAddress;
                // A missing address becomes a blank one so the form still renders; nothing is
                // saved here.
                if (address == null) address = new Address();
                address.IsReadOnly = false;
                return PartialView("~/Views/PartialViews/AddressPartialView.cshtml", address);
            }
        }

        [HttpPost]
        public ActionResult SaveLoggedUserAddress(Address addressModel, string type)
        {
            if (!ModelState.IsValid)
            {
                addressModel.IsReadOnly = false;
                return PartialView("~/Views/PartialViews/AddressPartialView.cshtml", addressModel);
            }

            int userId = HttpContext.User.ToCustomPrincipal().CustomIdentity.UserId;
            bool isShipping = string.Compare(type, "ShippingAddress", StringComparison.OrdinalIgnoreCase) == 0;

            using (MvcDemoEntities context = new MvcDemoEntities())
            {
                var user = context.Users.Include(u => u.ShippingAddress).Include(u => u.BillingAddress).First(u => u.UserId == userId);
                Address address = isShipping ? user.ShippingAddress : user.BillingAddress;
                // When no address exists, the posted model itself is added and linked to the user,
                // so the copy below writes its values onto itself.
                if(address == null)
                {
                    address = addressModel;
                    context.AddToAddresses(address);
                    if (isShipping) user.ShippingAddress = address;
                    else user.BillingAddress = address;
                }

                address.Street = addressModel.Street;
                address.ZipCode = addressModel.ZipCode;
                address.City = addressModel.City;
                address.Country = addressModel.Country;

                context.SaveChanges();
                // Set after saving so the returned partial renders read-only.
                address.IsReadOnly = true;

                return PartialView("~/Views/PartialViews/AddressPartialView.cshtml", address);
            }
        }

        public ActionResult ListViewExample()
        {
            var model = new UsersListViewModel();
            // Page 1 and UserName ascending are the defaults, used unless the query string
            // supplies values.
            model.SetParameters(1, "UserName", "Ascending", Request.QueryString);
            using (MvcDemoEntities context = new MvcDemoEntities())
            {
                // The search and the view both run inside the using block, while the context is
                // still open.
                model.Items = new Repository<User>(context).Search(model.FilterExpression, model.SortExpression, model.IncludeList, model.CurrentPageNumber, model.PageSize);
                return View(model);
            }
        }
    }

}
