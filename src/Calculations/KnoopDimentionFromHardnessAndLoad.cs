using System;
using System.Windows;
using Xact.Models;

namespace Xact.Calculations
{
	/// <summary>
	/// Computes the long indent diagonal that the given hardness gives at the given load, as the
	/// inverse of the hardness formula.
	/// </summary>
	public class KnoopDimentionFromHardnessAndLoad : DependencyObject
	{
		public static readonly DependencyProperty HardnessProperty =
			DependencyProperty.Register("Hardness", typeof(double), typeof(KnoopDimentionFromHardnessAndLoad),
			new PropertyMetadata((double)0, new PropertyChangedCallback(OnHardnessOrLoadChanged)));
		public static readonly DependencyProperty LoadProperty =
			DependencyProperty.Register("Load", typeof(TestLoad), typeof(KnoopDimentionFromHardnessAndLoad),
			new PropertyMetadata(new PropertyChangedCallback(OnHardnessOrLoadChanged)));
		public static readonly DependencyProperty DimentionProperty =
			DependencyProperty.Register("Dimention", typeof(double), typeof(KnoopDimentionFromHardnessAndLoad),
			new PropertyMetadata((double)0));
		/// <summary>
		/// Runs when either input changes, so the result always follows the latest pair of inputs.
		/// </summary>
		private static void OnHardnessOrLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var dimentionFromHardnessAndLoad = d as KnoopDimentionFromHardnessAndLoad;
			if (dimentionFromHardnessAndLoad.Load == null)
			{
				// With no load the diagonal cannot be computed, so the result is NaN rather than a
				// stale value.
				dimentionFromHardnessAndLoad.Dimention = double.NaN;
				return;
			}
			// d = sqrt(14.229 * F / HK) * 1000; e.g. F = 1, HK = 14229 gives sqrt(0.001) * 1000,
			// about 31.6. Zero hardness divides by zero and gives infinity.
			dimentionFromHardnessAndLoad.Dimention = Math.Sqrt(14.229 * dimentionFromHardnessAndLoad.Load.Load /
				dimentionFromHardnessAndLoad.Hardness) * 1000;
		}

		public double Hardness
		{
			get { return (double)GetValue(HardnessProperty); }
			set { SetValue(HardnessProperty, value); }
		}

		public TestLoad Load
		{
			get { return (TestLoad)GetValue(LoadProperty); }
			set { SetValue(LoadProperty, value); }
		}

		public double Dimention
		{
			get { return (double)GetValue(DimentionProperty); }
			// Read-only from outside because it is only ever derived from Hardness and Load.
			private set { SetValue(DimentionProperty, value); }
		}

	}
}
