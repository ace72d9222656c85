using System;
using System.Windows;
using Xact.Models;

namespace Xact.Calculations
{
	/// <summary>
	/// Computes Knoop hardness from the long diagonal and the load, updating whenever either input
	/// changes.
	/// </summary>
	public class KnoopHardnessFromDimentionAndLoad : DependencyObject
	{
		public static readonly DependencyProperty DimentionProperty =
			DependencyProperty.Register("Dimention", typeof(double), typeof(KnoopHardnessFromDimentionAndLoad),
			new PropertyMetadata((double)0, new PropertyChangedCallback(OnDimensionOrLoadChanged)));
		public static readonly DependencyProperty LoadProperty =
			DependencyProperty.Register("Load", typeof(TestLoad), typeof(KnoopHardnessFromDimentionAndLoad),
			new PropertyMetadata(new PropertyChangedCallback(OnDimensionOrLoadChanged)));
		public static readonly DependencyProperty HardnessProperty =
			DependencyProperty.Register("Hardness", typeof(double), typeof(KnoopHardnessFromDimentionAndLoad),
			new PropertyMetadata((double)0));
		private static void OnDimensionOrLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var hardnessFromDimensionAndLoad = d as KnoopHardnessFromDimentionAndLoad;
			if (hardnessFromDimensionAndLoad.Load == null)
			{
				// With no load the hardness is NaN, so a missing load is not shown as a number.
				hardnessFromDimensionAndLoad.Hardness = double.NaN;
				return;
			}
			// HK = 14.229 * F / (d / 1000)^2, F in kgf and d in µm; e.g. F = 1, d = 119.3 gives
			// about 1000. A zero diagonal divides by zero and gives infinity.
			hardnessFromDimensionAndLoad.Hardness = 14.229 * hardnessFromDimensionAndLoad.Load.Load /
				Math.Pow(hardnessFromDimensionAndLoad.Dimention / 1000, 2);
		}

		public double Dimention
		{
			get { return (double)GetValue(DimentionProperty); }
			set { SetValue(DimentionProperty, value); }
		}

		public TestLoad Load
		{
			get { return (TestLoad)GetValue(LoadProperty); }
			set { SetValue(LoadProperty, value); }
		}

		public double Hardness
		{
			get { return (double)GetValue(HardnessProperty); }
			// Only the change callback sets this, so it always matches the current inputs.
			private set { SetValue(HardnessProperty, value); }
		}

	}
}
