/*
 * Registration store that also exposes the currently active XactRegistration.
 */
using Xact.Models;

namespace Xact.Services
{
	public interface IXactRegistrationService : IXactService<XactRegistration>
	{
		XactRegistration ActiveRegistration { get; }
	}
}
