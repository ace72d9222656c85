/*
 * Chooses the Brinell calibration for the current objective and test method, and looks it up again
 * whenever the test method changes.
 */
using System.Windows;

using Xact.Models;

namespace Xact.Calculations
{
    public class BrinellCalibrationProvider : CalibrationProvider
    {
        public static readonly DependencyProperty TestMethodProperty = DependencyProperty.Register(
            "TestMethod",
            typeof(BrinellTestMethod),
            typeof(BrinellCalibrationProvider),
            new PropertyMetadata(BrinellTestMethodChanged));

        private static void BrinellTestMethodChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BrinellCalibrationProvider)d).PickCalibration();
        }

        public BrinellTestMethod TestMethod
        {
            get { return (BrinellTestMethod)GetValue(TestMethodProperty); }
            set { SetValue(TestMethodProperty, value); }
        }

        /// <summary>
        /// Keeps the previous Calibration when either input is missing. The lookup key joins
        /// diameter and load, formatted with the current culture; for example, 2.5 and 187.5 give
        /// "HBW 2.5/187.5".
        /// </summary>
        protected override void PickCalibration()
        {
            if ((null == Objective) || (null == TestMethod))
            {
                return;
            }
            Calibration = Services.ServiceFactory.CalibrationService.FindCalibration(
                Objective, TestRecordType.BRINELL, $"HBW {TestMethod.Indentor.Diameter}/{TestMethod.Load.Load}");
        }
    }
}
