/*
 * Holds the ball diameter of a Brinell indentor as a dependency property, so bound views follow
 * changes to it.
 */
using System.Windows;

namespace Xact.Models
{
    /// <summary>
    /// A Brinell ball indentor; Diameter is in millimetres.
    /// </summary>
    public class BrinellIndentor : XactModel
    {
        /// <summary>
        /// Registered with a default of 0.0, so a new indentor reports diameter 0 until one is set.
        /// </summary>
        public static readonly DependencyProperty DiameterProperty =
            DependencyProperty.Register(
                nameof(Diameter),
                typeof(double),
                typeof(BrinellIndentor), new PropertyMetadata(0.0));

        public double Diameter
        {
            get { return (double)GetValue(DiameterProperty); }
            set { SetValue(DiameterProperty, value); }
        }

        public BrinellIndentor() { }
    }
}
