/*
 * Sets CommandVisibility once, when constructed: Visible if XactConfigManager enables the VICKERS
 * feature, otherwise Collapsed.
 */
using System.Windows;

namespace Xact.CommandVisibility
{
    public class VickersVisibilityDecider : XactCommandVisibilityDecider
    {
        public VickersVisibilityDecider() : base()
        {
            this.CommandVisibility = XactConfigManager.IsFeatureEnabled(XactFeatures.VICKERS) ?
                Visibility.Visible : Visibility.Collapsed;
        }
    }
}
