/*
 * Configuration store that also exposes the currently active XactConfig.
 */
using Xact.Models;

namespace Xact.Services
{
	public interface IXactConfigService : IXactService<XactConfig>
	{
		XactConfig ActiveConfig { get; }

	}
}
