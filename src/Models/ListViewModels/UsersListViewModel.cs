using System;
using System.Linq.Expressions;
using HelloWorld.Code.DataAccess;
using HelloWorld.Code.Security;
using HelloWorld.Models.BaseListViewModel;

namespace HelloWorld.Models.ListViewModels
{
    /// <summary>
    /// The users' list: filtered by a part of the user name and by role, with the shipping address.
    /// </summary>
    public class UsersListViewModel : ListViewModel<User>
    {
        public UsersListViewModel() : base("UserName", "Role")
        {
            IncludeList.Add("ShippingAddress");
        }

        public override Expression<Func<User, bool>> FilterExpression
        {
            get
            {
                string userName = GetFilterValue("UserName");
                string role = GetFilterValue("Role");
                int roleId = role == null ? 0 : (int)(UserRole)Enum.Parse(typeof(UserRole), role, true);
                return u => (userName == null || u.UserName.Contains(userName)) && (role == null || u.Role == roleId);
            }
        }
    }
}
