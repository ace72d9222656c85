/*
 * Decides CommandVisibility once, in the constructor: Visible when XactConfigManager reports
 * AUTOKNOOP enabled, otherwise Collapsed so it takes no layout space.
 */
using System.Windows;

namespace Xact.CommandVisibility
{
    public class AutoMeasureKnoopVisibilityDecider : XactCommandVisibilityDecider
    {
        public AutoMeasureKnoopVisibilityDecider() : base()
        {
            // Visibility from Model config
            this.CommandVisibility = XactConfigManager.IsFeatureEnabled(XactFeatures.AUTOKNOOP) ?
                Visibility.Visible : Visibility.Collapsed;
        }
    }
}
