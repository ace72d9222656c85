/*
 * Sets CommandVisibility once, when constructed: Visible if XactConfigManager enables the BRINELL
 * feature, otherwise Collapsed.
 */
using System.Windows;

namespace Xact.CommandVisibility
{
    public class BrinellVisibilityDecider : XactCommandVisibilityDecider
    {
        public BrinellVisibilityDecider() : base()
        {
            this.CommandVisibility = XactConfigManager.IsFeatureEnabled(XactFeatures.BRINELL) ?
                Visibility.Visible : Visibility.Collapsed;
        }
    }
}
