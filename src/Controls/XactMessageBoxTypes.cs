/*
 * Message box kinds, numbered from zero: INFO, QUESTION, WARNING and CRITICAL.
 */
using System.Windows;

namespace Xact.Controls
{
	public enum XactMessageBoxTypes
	{
		INFO,
		QUESTION,
		WARNING,
		CRITICAL
	}
}
