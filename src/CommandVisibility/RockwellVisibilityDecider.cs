/*
 * Sets CommandVisibility once, when constructed: Visible if XactConfigManager enables the ROCKWELL
 * feature, otherwise Collapsed.
 */
using System.Windows;

namespace Xact.CommandVisibility
{
    public class RockwellVisibilityDecider : XactCommandVisibilityDecider
    {
        public RockwellVisibilityDecider() : base()
        {
            this.CommandVisibility = XactConfigManager.IsFeatureEnabled(XactFeatures.ROCKWELL) ?
                Visibility.Visible : Visibility.Collapsed;
        }
    }
}
