/*
 * Offers one shared bus through separate publisher and listener views; publishing raises the
 * change event synchronously to current subscribers with a null sender.
 */
using System;

namespace Xact
{
    public class XactMBus : XactPublisher, XactListener
    {
        private static XactMBus instance { get; } = new XactMBus();
        public static XactPublisher Publisher { get => instance; }
        public static XactListener Listener { get => instance; }

        public event EventHandler<XactMBusMeasurementTechnique>? OnActiveMeasurementTechniqueChange;
        /// <summary>
        /// With no subscribers, the null-conditional call does nothing.
        /// </summary>
        public void PublishActiveMeasurementTechnique(XactMBusMeasurementTechnique xactMBusMeasurementTechnique) => OnActiveMeasurementTechniqueChange?.Invoke(null, xactMBusMeasurementTechnique);
    }
}
