/*
 * Kinds of test record; NONE, the zero value, is also the Filter default in ITestRecordService.
 */
namespace Xact.Models
{
	public enum TestRecordType
	{
		NONE,
		BRINELL,
		VICKERS,
		KNOOP
	}
}
