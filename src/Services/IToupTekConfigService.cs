/*
 * Declares a config lookup whose default FindConfig implementation always returns null.
 */
using System;
using Xact.Models;

namespace Xact.Services
{
	public interface IToupTekConfigService : IXactService<ToupTekConfig>
	{
		public ToupTekConfig FindConfig(String deviceName)
		{
			return null;
		}
	}
}
