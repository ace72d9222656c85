/*
 * Pairs a BrinellVisibilityDecider with an XactSUCommandVisibilityDecider by passing both to the
 * base constructor.
 */
using Xact.CommandVisibility;

namespace Xact.CommandVisibility;

public class BrinellSUVisibilityDecider : XactAndAggragateCommandVisibilityDecider {

    /// <summary>
    /// Every construction creates fresh instances of both deciders.
    /// </summary>
    public BrinellSUVisibilityDecider() : 
        base(
            new BrinellVisibilityDecider(),
            new XactSUCommandVisibilityDecider()
         ) {
    }
}
