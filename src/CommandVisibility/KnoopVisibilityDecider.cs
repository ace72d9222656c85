/*
 * Decides CommandVisibility once, in the constructor: Visible when the KNOOP feature is enabled,
 * otherwise Collapsed and taking no space.
 */
using System.Windows;

namespace Xact.CommandVisibility
{
    public class KnoopVisibilityDecider : XactCommandVisibilityDecider
    {
        public KnoopVisibilityDecider() : base()
        {
            // Visibility from Model config
            this.CommandVisibility = XactConfigManager.IsFeatureEnabled(XactFeatures.KNOOP)?
                Visibility.Visible : Visibility.Collapsed;
        }
    }
}
