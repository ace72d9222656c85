/*
 * Power frequency choices numbered from 1 rather than 0: DC, HZ50 and HZ60.
 */
namespace Xact.Cameras.ToupTek
{
	public enum PowerFreq
	{
		DC = 1,
		HZ50 = 2,
		HZ60 = 3
	}
}
