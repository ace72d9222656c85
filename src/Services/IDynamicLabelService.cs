/*
 * Dynamic label store that also exposes its labels in a dictionary keyed by string.
 */
using System.Collections.Generic;
using Xact.Models;

namespace Xact.Services
{
	public interface IDynamicLabelService : IXactService<DynamicLabel>
	{
		public Dictionary<string, DynamicLabel> Labels { get; }
	}
}
