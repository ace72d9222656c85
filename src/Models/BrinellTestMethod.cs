/*
 * Pairs a Brinell indentor with a test load. Both are dependency properties, so bindings see when
 * either reference is replaced.
 */
using System.Windows;

namespace Xact.Models
{
    /// <summary>
    /// A Brinell indentor paired with a test load.
    /// </summary>
    public class BrinellTestMethod : XactModel
    {
        /// <summary>
        /// Both references default to null, so a new method has neither an indentor nor a load
        /// until they are assigned.
        /// </summary>
        public static readonly DependencyProperty IndentorProperty =
            DependencyProperty.Register(
                nameof(Indentor),
                typeof(BrinellIndentor),
                typeof(BrinellTestMethod), new PropertyMetadata(null));

        public static readonly DependencyProperty LoadProperty =
            DependencyProperty.Register(
                nameof(Load),
                typeof(TestLoad),
                typeof(BrinellTestMethod), new PropertyMetadata(null));

        /// <summary>
        /// The getter only casts the stored value, so it returns null when nothing was set, and
        /// callers must check before reading the indentor's diameter.
        /// </summary>
        public BrinellIndentor Indentor
        {
            get { return (BrinellIndentor)GetValue(IndentorProperty); }
            set { SetValue(IndentorProperty, value); }
        }

        public TestLoad Load
        {
            get { return (TestLoad)GetValue(LoadProperty); }
            set { SetValue(LoadProperty, value); }
        }

        public BrinellTestMethod() { }
    }
}
