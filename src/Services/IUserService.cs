/*
 * User store with admin and guest users, lookup by name and password, password setting and user
 * name availability checks.
 */
using Xact.Models;

namespace Xact.Services
{

	public interface IUserService : IXactService<User>
	{
		public User AdminUser { get; }
		public User GuestUser { get; }
		public User FindUser(string userName, string password);
		public void SetPassword(User user, string password);
		public bool UserNameIsAvailable(string userName);
		public bool GotUsers();
	}
}
