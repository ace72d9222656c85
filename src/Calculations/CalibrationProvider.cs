using System.Windows;
using Xact.Models;

namespace Xact.Calculations
{
	/// <summary>
	/// Picks the calibration for a test from the current objective and the parameters the derived
	/// provider adds; a change of objective reruns the pick.
	/// </summary>
	public abstract class CalibrationProvider : DependencyObject
	{
		public static readonly DependencyProperty ObjectiveProperty =
			DependencyProperty.Register("Objective", typeof(Objective), typeof(CalibrationProvider),
			new PropertyMetadata(OnObjectiveChanged));
		public static readonly DependencyProperty CalibrationProperty =
			DependencyProperty.Register("Calibration", typeof(Calibration), typeof(CalibrationProvider),
			new PropertyMetadata());
		private static void OnObjectiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as CalibrationProvider).PickCalibration();
		}

		public Objective Objective
		{
			get { return (Objective)GetValue(ObjectiveProperty); }
			set { SetValue(ObjectiveProperty, value); }
		}

		/// <summary>
		/// Set by PickCalibration, and by the calibration picker when the user chooses another one.
		/// </summary>
		public Calibration Calibration
		{
			get { return (Calibration)GetValue(CalibrationProperty); }
			set { SetValue(CalibrationProperty, value); }
		}

		protected abstract void PickCalibration();

		/// <summary>
		/// Runs the pick again, so that a calibration saved since the last pick is found.
		/// </summary>
		public void Invalidate()
		{
			PickCalibration();
		}
	}
}
