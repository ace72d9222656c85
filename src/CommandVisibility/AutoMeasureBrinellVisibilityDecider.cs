/*
 * Sets the inherited CommandVisibility once, at construction: Visible when the AUTOBRINELL feature
 * is enabled in XactConfigManager, otherwise Collapsed.
 */
using System.Windows;

namespace Xact.CommandVisibility
{
    public class AutoMeasureBrinellVisibilityDecider : XactCommandVisibilityDecider
    {
        public AutoMeasureBrinellVisibilityDecider() : base()
        {
            this.CommandVisibility = XactConfigManager.IsFeatureEnabled(XactFeatures.AUTOBRINELL) ?
                Visibility.Visible : Visibility.Collapsed;
        }
    }
}
