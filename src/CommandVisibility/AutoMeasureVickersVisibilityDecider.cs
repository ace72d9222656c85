/*
 * Sets the inherited CommandVisibility once, at construction: Visible when the AUTOVICKERS feature
 * is enabled, otherwise Collapsed.
 */
using System.Windows;

namespace Xact.CommandVisibility
{
    public class AutoMeasureVickersVisibilityDecider : XactCommandVisibilityDecider
    {
        public AutoMeasureVickersVisibilityDecider() : base()
        {
            this.CommandVisibility = XactConfigManager.IsFeatureEnabled(XactFeatures.AUTOVICKERS) ?
                Visibility.Visible : Visibility.Collapsed;
        }
    }
}
