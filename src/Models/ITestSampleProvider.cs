/*
 * Contract with a single NewSample method that returns a TestSample.
 */
namespace Xact.Models
{
	public interface ITestSampleProvider
	{
		public TestSample NewSample();
	}
}
