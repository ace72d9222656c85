/*
 * Computes Brinell hardness from a measured indent diameter in µm and the test method's ball
 * diameter and load, using HB = 2F / (πD(D − √(D² − d²))). It is the inverse of the
 * dimension-from-hardness calculation. It recomputes only when Dimention or TestMethod itself is
 * set, not when values inside the test method change.
 */
using System;
using System.Windows;

using Xact.Models;

namespace Xact.Calculations
{
    public class BrinellHardnessFromDimentionAndLoadAndIndentor : DependencyObject
    {
        public double Dimention
        {
            get { return (double)GetValue(DimentionProperty); }
            set { SetValue(DimentionProperty, value); }
        }

        public BrinellTestMethod TestMethod
        {
            get { return (BrinellTestMethod)GetValue(TestMethodProperty); }
            set { SetValue(TestMethodProperty, value); }
        }

        public double Hardness
        {
            get { return (double)GetValue(HardnessProperty); }
            private set { SetValue(HardnessProperty, value); }
        }

        public static readonly DependencyProperty DimentionProperty = DependencyProperty.Register(
            "Dimention",
            typeof(double),
            typeof(BrinellHardnessFromDimentionAndLoadAndIndentor),
            new PropertyMetadata(0.0d, DimensionOrTestMethodChanged));  // in um

        public static readonly DependencyProperty TestMethodProperty = DependencyProperty.Register(
            "TestMethod",
            typeof(BrinellTestMethod),
            typeof(BrinellHardnessFromDimentionAndLoadAndIndentor),
            new PropertyMetadata(DimensionOrTestMethodChanged));

        public static readonly DependencyProperty HardnessProperty = DependencyProperty.Register(
            "Hardness",
            typeof(double),
            typeof(BrinellHardnessFromDimentionAndLoadAndIndentor),
            new PropertyMetadata(0.0d));

        private static void DimensionOrTestMethodChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (BrinellHardnessFromDimentionAndLoadAndIndentor)d;
            // A missing test method yields NaN.
            if (null == instance.TestMethod)
            {
                instance.Hardness = double.NaN;
                return;
            }
            // Example: D 10, F 3000 and Dimention 4264.5 give d = 4.2645 mm and √(100 − 18.186) ≈
            // 9.0451. The denominator is then π·10·0.9549 ≈ 30.0, so the hardness is ≈ 200. A
            // Dimention of zero makes the denominator zero and the result infinite; an indent
            // wider than the ball makes the square root NaN.
            instance.Hardness = 2 * instance.TestMethod.Load.Load /
                        (Math.PI * instance.TestMethod.Indentor.Diameter * (instance.TestMethod.Indentor.Diameter - Math.Sqrt(Math.Pow(instance.TestMethod.Indentor.Diameter, 2) - Math.Pow(instance.Dimention / 1000, 2))));
            // Dimention is in um in UI but we need mm
        }
    }
}
