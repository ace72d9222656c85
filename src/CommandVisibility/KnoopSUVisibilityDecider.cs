/*
 * Pairs a KnoopVisibilityDecider with an XactSUCommandVisibilityDecider by passing both to the
 * base constructor.
 */
using Xact.CommandVisibility;

namespace Xact.CommandVisibility;

public class KnoopSUVisibilityDecider : XactAndAggragateCommandVisibilityDecider {

    /// <summary>
    /// Both deciders are created anew for each instance.
    /// </summary>
    public KnoopSUVisibilityDecider() : 
        base(
            new KnoopVisibilityDecider(),
            new XactSUCommandVisibilityDecider()
         ) {
    }
}
