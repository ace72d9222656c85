/*
 * Ways a calibration can be made, with NONE as the zero value.
 */
namespace Xact.Models
{
	public enum CalibrationMethods
	{
		NONE,
		MICROMETER,
		VICKERS_BLOCK,
		KNOOP_BLOCK,
		BRINELL_BLOCK
	}
}
