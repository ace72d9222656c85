/*
 * Contract exposing one event that carries an XactMBusMeasurementTechnique value.
 */
using System;

namespace Xact
{
	public interface XactListener
	{
		event EventHandler<XactMBusMeasurementTechnique> OnActiveMeasurementTechniqueChange;
	}

}
