/*
 * Shows and takes the contact form. The e-mail check adds its error before ModelState is tested,
 * so a binding error or a used address re-renders the form. Save reports its outcome in text,
 * which is shown through ViewData["Result"].
 */
using System.Web.Mvc;
using HelloWorld.Code.DataAccess;

namespace HelloWorld.Controllers
{
    public class ContactController : Controller
    {
        public ActionResult Index()
        {
            return View(new Message());
        }

        [HttpPost]
        public ActionResult Index(Message message)
        {
            string text;
            if (Message.EmailAlradyExists(message.Email, out text))
                ModelState.AddModelError("Email", text);
            if (!ModelState.IsValid)
                return View(message);

            message.Save(out text);
            ViewData["Result"] = text;
            return View(message);
        }
    }
}
