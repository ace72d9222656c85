/*
 * Company profile store that also exposes a current Profile.
 */
using Xact.Models;

namespace Xact.Services
{
	public interface ICompanyProfileService : IXactService<CompanyProfile>
	{
		public CompanyProfile Profile { get; }
	}
}
