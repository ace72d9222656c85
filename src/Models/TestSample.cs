/*
 * Stores a sample's load reference, its numeric result and its validation outcome as dependency
 * properties, so bound sample lists refresh when any of them changes. TestRecord's statistics read
 * Result from each of its samples.
 */
using System.Windows;
using Xact.Calculations;

namespace Xact.Models
{
    /// <summary>
    /// One measurement of a test record: the load it was made with, its hardness Result and how
    /// that result stands against the record's limits.
    /// </summary>
    public class TestSample : XactModel
    {
        /// <summary>
        /// Load defaults to null, so a sample can exist before a load is assigned.
        /// </summary>
        public static readonly DependencyProperty LoadProperty =
            DependencyProperty.Register(
                nameof(Load),
                typeof(TestLoad),
                typeof(TestSample), new PropertyMetadata(null));

        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.Register(
                nameof(Result),
                typeof(double),
                typeof(TestSample), new PropertyMetadata(0.0));

        /// <summary>
        /// ValidationResult starts as NONE, and nothing in this class sets it. Changing Result does
        /// not update it; it changes only when assigned from outside.
        /// </summary>
        public static readonly DependencyProperty ValidationResultProperty =
            DependencyProperty.Register(
                nameof(ValidationResult),
                typeof(XactValidatorResultType),
                typeof(TestSample), new PropertyMetadata(XactValidatorResultType.NONE));

        public TestLoad Load
        {
            get { return (TestLoad)GetValue(LoadProperty); }
            set { SetValue(LoadProperty, value); }
        }

        public double Result
        {
            get { return (double)GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }

        public XactValidatorResultType ValidationResult
        {
            get { return (XactValidatorResultType)GetValue(ValidationResultProperty); }
            set { SetValue(ValidationResultProperty, value); }
        }
    }
}
