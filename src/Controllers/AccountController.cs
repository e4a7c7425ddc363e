/*
 * Signs users in and out with forms authentication. A valid POST whose name and password match a
 * user row gets a cookie that holds an encrypted ticket with the user's id and role. Global.asax
 * later turns that ticket into a CustomPrincipal.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using HelloWorld.Code.DataAccess;
using HelloWorld.Models;

namespace HelloWorld.Controllers
{
    public class AccountController : Controller
    {
        public ActionResult LogOn()
        {
            return View();
        }

        [HttpPost]
        public ActionResult LogOn(LogOnModel model, string returnUrl)
        {
            // An empty user name or password fails the Required attributes of LogOnModel, so the
            // database is not queried.
            if (!ModelState.IsValid)
                return View(model);

            using (MvcDemoEntities context = new MvcDemoEntities())
            {
                var user = context.Users.FirstOrDefault(u => u.UserName == model.UserName && u.Password == model.Password);
                if (user == null)
                {
                    ModelState.AddModelError("", "The user name or password provided is incorrect.");
                    return View(model);
                }

                // The ticket carries the user's id and role for CustomIdentity. Under Mono,
                // FormsAuthentication.Timeout is zero until the settings are read.
                FormsAuthentication.Initialize();
                // The ticket is version 1 and not persistent. It expires after the configured
                // forms timeout, and its user data has the "id|role" form that CustomIdentity
                // parses.
                var ticket = new FormsAuthenticationTicket(1, user.UserName, DateTime.Now,
                    DateTime.Now.Add(FormsAuthentication.Timeout), false, user.UserId + "|" + user.Role);
                Response.Cookies.Add(new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket)));
            }

            // Only a local return URL is followed, and any other value falls back to the default
            // page. IsLocalUrl is false for null.
            if (Url.IsLocalUrl(returnUrl))
                return Redirect(returnUrl);
            return RedirectToAction("PartialViewExample", "UserControls");
        }

        public ActionResult LogOff()
        {
            // SignOut clears the forms cookie, so the next request has no FormsIdentity and keeps
            // the anonymous principal.
            FormsAuthentication.SignOut();
            return RedirectToAction("LogOn");
        }
    }
}
