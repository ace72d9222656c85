/*
 * Toast message kinds, numbered from zero: ERROR, WARNING and INFO.
 */
namespace Xact
{
	public enum XactToastType
	{
		ERROR,
		WARNING,
		INFO
	}
}
