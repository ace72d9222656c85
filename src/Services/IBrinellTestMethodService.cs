/*
 * Brinell test methods are stored through the shared IXactService contract, which this interface
 * leaves unchanged.
 */
using Xact.Models;

namespace Xact.Services
{
	public interface IBrinellTestMethodService : IXactService<BrinellTestMethod>
	{
	}
}
