/*
 * Contract with a single Transpose method that maps one double to another.
 */
namespace Xact.Converters
{
	public interface IDoubleToDisplayConverterTransposer
	{
		double Transpose(double value);
	}
}
