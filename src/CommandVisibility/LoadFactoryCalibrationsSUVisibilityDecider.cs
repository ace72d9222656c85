/*
 * Pairs a LoadFactoryCalibrationsVisibilityDecider with an XactSUCommandVisibilityDecider, leaving
 * the base class to decide how their answers combine.
 */
using Xact.CommandVisibility;

namespace Xact.CommandVisibility;

public class LoadFactoryCalibrationsSUVisibilityDecider : XactAndAggragateCommandVisibilityDecider {

    /// <summary>
    /// Each construction builds its own two deciders.
    /// </summary>
    public LoadFactoryCalibrationsSUVisibilityDecider() : 
        base(
            new LoadFactoryCalibrationsVisibilityDecider(),
            new XactSUCommandVisibilityDecider()
         ) {
    }
}
