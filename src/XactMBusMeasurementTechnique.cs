/*
 * Measurement techniques used by the publisher and listener contracts, with NONE as the zero
 * value.
 */
namespace Xact
{
	public enum XactMBusMeasurementTechnique
	{
		NONE,
		BRINELL,
		VICKERS,
		KNOOP,
		ROCKWELL
	}
}
