/*
 * Pairs a VickersVisibilityDecider with an XactSUCommandVisibilityDecider by passing both to the
 * base constructor.
 */
using Xact.CommandVisibility;

namespace Xact.CommandVisibility;

public class VickersSUVisibilityDecider : XactAndAggragateCommandVisibilityDecider {

    /// <summary>
    /// The Vickers decider is passed first and the SU decider second.
    /// </summary>
    public VickersSUVisibilityDecider() : 
        base(
            new VickersVisibilityDecider(),
            new XactSUCommandVisibilityDecider()
         ) {
    }
}
