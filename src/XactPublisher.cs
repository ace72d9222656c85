/*
 * Contract with one method that publishes an XactMBusMeasurementTechnique value.
 */
namespace Xact
{
	public interface XactPublisher
	{
		void PublishActiveMeasurementTechnique(XactMBusMeasurementTechnique xactMBusMeasurementTechnique);
	}
}
