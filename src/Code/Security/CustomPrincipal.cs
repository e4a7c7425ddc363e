/*
 * Rebuilds the signed-in user from a forms authentication ticket. CustomIdentity parses the
 * ticket's user data into an id and a role. CustomPrincipal answers role checks from that role,
 * and ToCustomPrincipal gets it back from the request's IPrincipal.
 */
using System;
using System.Security.Principal;
using System.Web.Security;

namespace HelloWorld.Code.Security
{
    /// <summary>
    /// The signed-in user as the forms ticket tells it: the ticket's user data is "id|role".
    /// </summary>
    public class CustomIdentity : IIdentity
    {
        public CustomIdentity(FormsAuthenticationTicket ticket)
        {
            string[] data = ticket.UserData.Split('|');
            Name = ticket.Name;
            // The user data must hold two integers around a '|', for example "3|1" gives UserId 3
            // and Role (UserRole)1. A missing part or a non-number throws.
            UserId = int.Parse(data[0]);
            Role = (UserRole)int.Parse(data[1]);
        }

        public int UserId { get; private set; }
        public string Name { get; private set; }
        public UserRole Role { get; private set; }
        public string AuthenticationType { get { return "Forms"; } }
        public bool IsAuthenticated { get { return true; } }
    }

    public class CustomPrincipal : IPrincipal
    {
        public CustomPrincipal(CustomIdentity identity)
        {
            CustomIdentity = identity;
        }

        public CustomIdentity CustomIdentity { get; private set; }
        public IIdentity Identity { get { return CustomIdentity; } }

        public bool IsInRole(string role)
        {
            // Compares the role name with the enum's name, ignoring case, so "administrator"
            // matches the role named Administrator.
            return string.Equals(role, CustomIdentity.Role.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }

    public static class PrincipalExtensions
    {
        /// <summary>
        /// The principal that Global.asax sets on every authenticated request.
        /// </summary>
        public static CustomPrincipal ToCustomPrincipal(this IPrincipal principal)
        {
            // This is a direct cast, so a principal that was not replaced, such as an anonymous
            // request's, throws InvalidCastException.
            return (CustomPrincipal)principal;
        }
    }
}
