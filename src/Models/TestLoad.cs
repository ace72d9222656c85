/*
 * Holds a load value and the test method it belongs to, and builds a display Label from the two on
 * each read.
 */
using System.Windows;

namespace Xact.Models
{
    /// <summary>
    /// A test load in kgf for one test method. Label is made from both, as the calibration
    /// parameter strings are, e.g. "HV 0.5".
    /// </summary>
    public class TestLoad : XactModel
    {
        public static readonly DependencyProperty LoadProperty =
            DependencyProperty.Register(
                nameof(Load),
                typeof(double),
                typeof(TestLoad), new PropertyMetadata(0.0));

        /// <summary>
        /// Method defaults to NONE, so a new load's Label is just the number.
        /// </summary>
        public static readonly DependencyProperty MethodProperty =
            DependencyProperty.Register(
                nameof(Method),
                typeof(TestRecordType),
                typeof(TestLoad), new PropertyMetadata(TestRecordType.NONE));

        public double Load
        {
            get { return (double)GetValue(LoadProperty); }
            set { SetValue(LoadProperty, value); }
        }

        public TestRecordType Method
        {
            get { return (TestRecordType)GetValue(MethodProperty); }
            set { SetValue(MethodProperty, value); }
        }

        public string Label
        {
            get
            {
                // The prefix depends on the method: VICKERS gives HV, KNOOP gives HK, BRINELL
                // gives HBW, and any other method, NONE included, shows the bare number. Load 0.5
                // with VICKERS gives "HV 0.5". The number is formatted with the current culture,
                // so it may read "0,5".
                return Method switch
                {
                    TestRecordType.VICKERS => $"HV {Load}",
                    TestRecordType.KNOOP => $"HK {Load}",
                    TestRecordType.BRINELL => $"HBW {Load}",
                    _ => $"{Load}"
                };
            }
        }

        public TestLoad() { }
    }
}
