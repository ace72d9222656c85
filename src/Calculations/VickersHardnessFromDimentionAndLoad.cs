/*
 * Computes Vickers hardness from Dimention and a test load, the inverse of
 * VickersDimentionFromHardnessAndLoad. A change to either input writes the read-only Hardness as
 * 1.854 × Load.Load ÷ (Dimention ÷ 1000)². With Load 10 and Dimention 316.2, (0.3162)² ≈ 0.1 and
 * Hardness ≈ 185.4. Until an input changes, Hardness reads its default 0 rather than a computed
 * value.
 */
using System;
using System.Windows;
using Xact.Models;

namespace Xact.Calculations
{
	public class VickersHardnessFromDimentionAndLoad : DependencyObject
	{
		public static readonly DependencyProperty DimentionProperty =
			DependencyProperty.Register("Dimention", typeof(double), typeof(VickersHardnessFromDimentionAndLoad),
			new PropertyMetadata((double)0, new PropertyChangedCallback(OnDimensionOrLoadChanged)));
		public static readonly DependencyProperty LoadProperty =
			DependencyProperty.Register("Load", typeof(TestLoad), typeof(VickersHardnessFromDimentionAndLoad),
			new PropertyMetadata(new PropertyChangedCallback(OnDimensionOrLoadChanged)));
		public static readonly DependencyProperty HardnessProperty =
			DependencyProperty.Register("Hardness", typeof(double), typeof(VickersHardnessFromDimentionAndLoad),
			new PropertyMetadata((double)0));
		private static void OnDimensionOrLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var hardnessFromDimensionAndLoad = d as VickersHardnessFromDimentionAndLoad;
			// A missing load sets Hardness to NaN, so no stale value is left behind.
			if (hardnessFromDimensionAndLoad.Load == null)
			{
				hardnessFromDimensionAndLoad.Hardness = double.NaN;
				return;
			}
			// Dividing by 1000 undoes the × 1000 of the inverse class. Dimention 0, its default,
			// gives Infinity, and only assigning a new Load reruns this.
			hardnessFromDimensionAndLoad.Hardness = 1.854 * hardnessFromDimensionAndLoad.Load.Load /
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
			private set { SetValue(HardnessProperty, value); }
		}

	}
}
