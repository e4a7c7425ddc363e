/*
 * Runs the site's controllers, repository and list models against a fresh database for each test.
 * Sign-in tests follow a real cookie through Global.asax back to a CustomPrincipal. The address
 * and contact tests post bound forms and check the rows written with SQL counts. The list tests
 * add 23 users so that paging, sorting and filtering have known results.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Security.Principal;
using System.Web.Mvc;
using System.Web.Security;
using System.Web;
using HelloWorld.Code.DataAccess.Paging;
using HelloWorld.Code.DataAccess;
using HelloWorld.Code.Security;
using HelloWorld.Controllers;
using HelloWorld.Models.ListViewModels;
using HelloWorld.Models;
using Xunit;

namespace HelloWorld.Tests
{
    public class SignInTests : SiteTest
    {
        [Fact]
        public void RightPasswordSignsInAndTheTicketGivesTheUsersPrincipal()
        {
            var controller = Start(new AccountController());
            // The user name is in upper case and still signs in. The name match comes from the
            // database's comparison rather than C# string equality.
            var result = controller.LogOn(new LogOnModel { UserName = "ADMIN", Password = "admin" }, "/UserControls/ListViewExample");

            Assert.Equal("/UserControls/ListViewExample", Assert.IsType<RedirectResult>(result).Url);
            var ticket = FormsAuthentication.Decrypt(controller.Response.Cookies[FormsAuthentication.FormsCookieName].Value);
            // Plays the forms module's part: the decrypted ticket becomes the request's
            // FormsIdentity before the handler replaces it.
            HttpContext.Current.User = new GenericPrincipal(new FormsIdentity(ticket), null);
            new MvcApplication().Application_PostAuthenticateRequest();
            var principal = HttpContext.Current.User.ToCustomPrincipal();
            Assert.Equal(1, principal.CustomIdentity.UserId);
            Assert.True(principal.IsInRole("Administrator"));
            Assert.False(principal.IsInRole("User"));
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            var controller = Start(new AccountController());
            // Name and password are swapped in case from the working sign-in and are refused. The
            // error goes under the model-wide "" key, and no cookie is written.
            Assert.IsType<ViewResult>(controller.LogOn(new LogOnModel { UserName = "admin", Password = "ADMIN" }, null));
            Assert.Equal("The user name or password provided is incorrect.", controller.ModelState[""].Errors[0].ErrorMessage);
            Assert.Empty(controller.Response.Cookies);
        }
    }

    public class AddressTests : SiteTest
    {
        static Address Model(ActionResult result)
        {
            return (Address)Assert.IsType<PartialViewResult>(result).Model;
        }

        [Fact]
        public void EditingGivesTheEditableFormEmptyForAMissingAddress()
        {
            // The address name is matched regardless of case. User 1 has a shipping address, and
            // user 2 has no billing address, so user 2 gets a blank but editable form.
            var admin = Model(Start(new UserControlsController(), SignedIn(1, UserRole.Administrator)).EditLoggedUserAddress("shippingaddress"));
            var user = Model(Start(new UserControlsController(), SignedIn(2, UserRole.User)).EditLoggedUserAddress("BillingAddress"));
            Assert.Equal("1 Main Street", admin.Street);
            Assert.Null(user.Street);
            Assert.False(admin.IsReadOnly || user.IsReadOnly);
        }

        [Fact]
        public void SavingUpdatesAnExistingAddressAndAddsAndLinksAMissingOne()
        {
            var controller = Start(new UserControlsController(), SignedIn(1, UserRole.Administrator));
            // User 1's billing address already exists as AddressId 2, so it is updated in place,
            // and the saved form comes back read-only.
            var saved = Model(controller.SaveLoggedUserAddress(Bind<Address>(controller, "Street=5 New Road&City=Boston&Country=USA"), "BillingAddress"));
            Assert.True(saved.IsReadOnly);
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Addresses WHERE AddressId = 2 AND City = 'Boston'"));

            controller = Start(new UserControlsController(), SignedIn(2, UserRole.User));
            // User 2 has no shipping address, so a new row is added and linked through
            // ShippingAddressId.
            controller.SaveLoggedUserAddress(Bind<Address>(controller, "Street=7 Elm&ZipCode=75001&City=Paris&Country=France"), "ShippingAddress");
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Users JOIN Addresses ON AddressId = ShippingAddressId WHERE UserId = 2 AND Street = '7 Elm'"));
        }

        [Fact]
        public void AnInvalidSaveShowsTheFormAgainAndWritesNothing()
        {
            var controller = Start(new UserControlsController(), SignedIn(2, UserRole.User));
            // The empty Street fails its Required rule. The form stays editable, and the address
            // count stays at the two seeded rows.
            var form = Model(controller.SaveLoggedUserAddress(Bind<Address>(controller, "Street=&City=Paris&Country=France"), "ShippingAddress"));

            Assert.False(form.IsReadOnly);
            Assert.False(controller.ModelState.IsValidField("Street"));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM Addresses"));
        }
    }

    public class ContactTests : SiteTest
    {
        static ViewResult Post(string form)
        {
            var controller = Start(new ContactController());
            // Binds the form as a POST would, so its validation errors reach Index through the
            // same ModelState.
            return Assert.IsType<ViewResult>(controller.Index(Bind<Message>(controller, form)));
        }

        [Fact]
        public void OnlyAMessageWithReasonOneIsStored()
        {
            var result = Post("Name=Ann Lee&Email=ann@example.org&ContactReasonId=1&Subject=Hello&Message1=Great site");
            Assert.Equal("Your message was saved successfully. Thank you for your appreciation!", result.ViewData["Result"]);
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Messages WHERE Email = 'ann@example.org' AND Message = 'Great site'"));

            // Reason 2 still gets a reply text, but no row is stored, and the count stays 1.
            result = Post("Name=Bob Ray&Email=bob@example.org&ContactReasonId=2&Subject=Slow&Message1=Too slow");
            Assert.Equal("We are sorry you were disappointed.", result.ViewData["Result"]);
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Messages"));
        }

        [Theory]
        [InlineData("Name=Ann&Email=new@example.org&Subject=Hello&Message1=Body", "Name", "Please enter your name and surname")]
        [InlineData("Name=Cy Doe&Email=new@example.org&Subject= Same &Message1=sAME", "", "The subject and the message can't be the same.")]
        [InlineData("Name= ann LEE&Email=new@example.org&Subject=HELLO &Message1=Body", "Subject", "A message with the same subject was previously saved in the DB.")]
        [InlineData("Name=Eve Moe&Email=ANN@example.org&Subject=New&Message1=Body", "Email", "This e-mail address is already used")]
        public void AnInvalidMessageIsShownAgainWithItsError(string form, string field, string error)
        {
            // Stores a first message so that the later forms can clash with its e-mail, name or
            // subject.
            Post("Name=Ann Lee&Email=ann@example.org&ContactReasonId=1&Subject=Hello&Message1=Great site");

            // Each case fails one rule: a one-word name; a subject equal to the message apart from
            // case and spaces; name and subject matching the stored message apart from case and
            // spaces; and a used e-mail in another case.
            var result = Post(form + "&ContactReasonId=1");
            Assert.Null(result.ViewData["Result"]);
            Assert.Equal(error, result.ViewData.ModelState[field].Errors[0].ErrorMessage);
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Messages"));
        }

        [Fact]
        public void ANameSetAgainKeepsOnlyItsOwnError()
        {
            var message = new Message { Name = "Ann" };
            message.Name = "Bo";
            message.Name = "Bo Li";
            // After the last, valid name, the indexer reports no error, so errors of earlier
            // values are not kept.
            Assert.Empty(message["Name"]);
        }
    }

    public class ListTests : SiteTest
    {
        public ListTests()
        {
            // admin, user, and u01 to u23 (ids 3 to 25), the odd ones administrators.
            using (var context = new MvcDemoEntities())
                for (int i = 1; i <= 23; i++)
                    new Repository<User>(context).Insert(new User { UserName = "u" + i.ToString("00"), Password = "p", Role = 2 - i % 2 });
        }

        static string Names(IPagedList<User> page)
        {
            // Formats a page as "items pages: names" so that one string checks both the totals and
            // the order.
            return page.TotalNumberOfItems + " " + page.TotalNumberOfPages + ": " + string.Join(" ", page.CurrentPage.Select(u => u.UserName));
        }

        [Fact]
        public void PagedListCountsItsPages()
        {
            var page = new PagedList<int>(Enumerable.Range(1, 45).AsQueryable(), 5, 10);
            Assert.Equal(new[] { 45, 5 }, new[] { page.TotalNumberOfItems, page.TotalNumberOfPages });
            Assert.Equal(new[] { 41, 42, 43, 44, 45 }, page.CurrentPage);
            Assert.Equal(0, new PagedList<int>(new int[0].AsQueryable(), 1, 10).TotalNumberOfPages);
        }

        [Fact]
        public void RepositorySearchesAndSavesThroughTheDatabase()
        {
            using (var context = new MvcDemoEntities())
            {
                var users = new Repository<User>(context);
                // Role 2 covers u02 to u22 plus the seeded "user", which makes 12 rows and 3 pages
                // of 5. In descending order "user" sorts first, so page 1 is user, u22 to u16, and
                // page 2 is u14 to u06.
                Assert.Equal("12 3: u14 u12 u10 u08 u06", Names(users.Search(u => u.Role == 2, "UserName descending", new[] { "ShippingAddress" }.ToList(), 2, 5)));
                Assert.Equal("New York", users.Search(u => u.UserName == "admin", "UserName", new[] { "ShippingAddress" }.ToList()).Single().ShippingAddress.City);

                var user = users.GetById(3);
                user.Password = "changed";
                // GetById(3) loads a tracked entity, so Update saves only its changed password.
                users.Update(user);
                users.Delete(4);
            }
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Users WHERE UserName = 'u01' AND Password = 'changed'"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM Users WHERE UserName = 'u02'"));
        }

        [Fact]
        public void SetParametersTakesTheDefaultsUnlessTheRequestGivesValues()
        {
            var model = new UsersListViewModel();
            model.SetParameters(1, "UserName", "Ascending", new NameValueCollection());
            Assert.Equal("1 UserName 0", model.CurrentPageNumber + " " + model.SortExpression + " " + model.GetFilters().Count);

            // The request values override every default. The blank UserName filter is dropped,
            // leaving only the Role filter.
            model.SetParameters(1, "UserName", "Ascending", new NameValueCollection { { "page", "3" }, { "sort", "Role" }, { "dir", "descending" }, { "Role", "User" }, { "UserName", " " } });
            Assert.Equal("3 Role descending 1", model.CurrentPageNumber + " " + model.SortExpression + " " + model.GetFilters().Count);
        }

        [Fact]
        public void TheActionShowsTheAskedPageOfFilteredSortedUsers()
        {
            // "U" matches only the u-names, so the twelve odd users with role 1 remain and "admin"
            // drops out. With 10 per page, page 2 in descending order holds u03 and u01.
            var controller = Start(new UserControlsController(), SignedIn(1, UserRole.Administrator), "UserName=U&Role=administrator&sort=UserName&dir=Descending&page=2");
            var model = (UsersListViewModel)Assert.IsType<ViewResult>(controller.ListViewExample()).Model;
            Assert.Equal("12 2: u03 u01", Names(model.Items));
        }
    }
}
