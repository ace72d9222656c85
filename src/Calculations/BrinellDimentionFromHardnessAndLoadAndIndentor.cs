/*
 * Derives the expected indent diameter from a hardness value and the test method's ball diameter
 * and load, by inverting the Brinell formula HB = 2F / (πD(D − √(D² − d²))). The result is
 * recomputed only when Hardness or TestMethod itself is set; changing Load or Indentor inside an
 * existing TestMethod does not trigger it.
 */
using System;
using System.Windows;
using Xact.Models;

namespace Xact.Calculations
{
    public class BrinellDimentionFromHardnessAndLoadAndIndentor : DependencyObject
    {
        public double Hardness
        {
            get { return (double)GetValue(HardnessProperty); }
            set { SetValue(HardnessProperty, value); }
        }

        public BrinellTestMethod TestMethod
        {
            get { return (BrinellTestMethod)GetValue(TestMethodProperty); }
            set { SetValue(TestMethodProperty, value); }
        }

        public double Dimention
        {
            get { return (double)GetValue(DimentionProperty); }
            private set { SetValue(DimentionProperty, value); }
        }

        public static readonly DependencyProperty HardnessProperty = DependencyProperty.Register(
            "Hardness",
            typeof(double),
            typeof(BrinellDimentionFromHardnessAndLoadAndIndentor),
            new PropertyMetadata(0.0d, OnHardnessOrLoadOrIndentorChanged));

        public static readonly DependencyProperty TestMethodProperty = DependencyProperty.Register(
            "TestMethod",
            typeof(BrinellTestMethod),
            typeof(BrinellDimentionFromHardnessAndLoadAndIndentor),
            new PropertyMetadata(OnHardnessOrLoadOrIndentorChanged));

        public static readonly DependencyProperty DimentionProperty = DependencyProperty.Register(
            "Dimention",
            typeof(double),
            typeof(BrinellDimentionFromHardnessAndLoadAndIndentor),
            new PropertyMetadata(0.0d));

        private static void OnHardnessOrLoadOrIndentorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (BrinellDimentionFromHardnessAndLoadAndIndentor)d;
            // Without a test method there is no ball or load, so Dimention is set to NaN.
            if (null == instance.TestMethod)
            {
                instance.Dimention = double.NaN;
                return;
            }
            double H = instance.Hardness;
            double F = instance.TestMethod.Load.Load;
            double pi = Math.PI;
            double D = instance.TestMethod.Indentor.Diameter;
            // Solving for d gives d = √(D² − (D − 2F/(HπD))²), in the units of D, and the factor
            // 1000 turns mm into µm. Example: D 10, F 3000 and H 200 give 2F/(HπD) ≈ 0.9549, so d
            // ≈ 4.2645 mm and Dimention ≈ 4264.5. A hardness of zero makes the inner term infinite
            // and the result NaN.
            instance.Dimention = 1000 * Math.Sqrt(D * D - Math.Pow(D - 2 * F / (H * pi * D), 2));
        }
    }
}
