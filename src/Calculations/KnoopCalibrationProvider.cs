using System.Windows;
using Xact.Models;
using Xact.Services;

namespace Xact.Calculations
{
	/// <summary>
	/// Picks the calibration for a Knoop test from the current objective and load; a change to
	/// either reruns the lookup.
	/// </summary>
	public class KnoopCalibrationProvider : CalibrationProvider
	{
		public static readonly DependencyProperty LoadProperty =
			DependencyProperty.Register("Load", typeof(TestLoad), typeof(KnoopCalibrationProvider),
			new PropertyMetadata(OnStateChanged));
		private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as KnoopCalibrationProvider).PickCalibration();
		}


		public TestLoad Load
		{
			get { return (TestLoad)GetValue(LoadProperty); }
			set { SetValue(LoadProperty, value); }
		}

		protected override void PickCalibration()
		{
			// Until both the objective and the load are set, the previous calibration stays in
			// place.
			if (Objective == null || Load == null)
				return;

			// The parameter string has the form "HK " plus the load value, so stored calibrations
			// must use the same text, e.g. "HK 0.5".
			Calibration =
				Services.ServiceFactory.CalibrationService.FindCalibration(Objective, TestRecordType.KNOOP, $"HK {Load.Load}");
		}
	}
}
