/*
 * Holds one hardness test with its metadata, its limits and an observable list of samples. It
 * computes summary statistics over the samples' Result values on every read. Nothing is cached, so
 * each statistic reflects the current list. The average, max and min give NaN for an empty list,
 * while StandardDeviation gives 0.0 below two samples.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Xact.Models
{
    /// <summary>
    /// One test: who made it, for which client, part and test, its limits (NaN for none) and its
    /// samples. IsSelected is the list's selection and is not stored.
    /// </summary>
    public class TestRecord : XactModel
    {
        public static readonly DependencyProperty TestDateProperty =
            DependencyProperty.Register(
                nameof(TestDate),
                typeof(DateTime),
                typeof(TestRecord), new PropertyMetadata(DateTime.Now));

        /// <summary>
        /// User and client default to null and are exposed as nullable, so a record may lack either
        /// one.
        /// </summary>
        public static readonly DependencyProperty TestUserProperty =
            DependencyProperty.Register(
                nameof(TestUser),
                typeof(User),
                typeof(TestRecord), new PropertyMetadata(null));

        public static readonly DependencyProperty TestClientProperty =
            DependencyProperty.Register(
                nameof(TestClient),
                typeof(Client),
                typeof(TestRecord), new PropertyMetadata(null));

        public static readonly DependencyProperty TestTypeProperty =
            DependencyProperty.Register(
                nameof(TestType),
                typeof(TestRecordType),
                typeof(TestRecord), new PropertyMetadata(TestRecordType.NONE));

        public static readonly DependencyProperty PartIDProperty =
            DependencyProperty.Register(
                nameof(PartID),
                typeof(string),
                typeof(TestRecord), new PropertyMetadata(""));

        public static readonly DependencyProperty TestIDProperty =
            DependencyProperty.Register(
                nameof(TestID),
                typeof(string),
                typeof(TestRecord), new PropertyMetadata(""));

        /// <summary>
        /// A new record starts with serial number 1, not 0.
        /// </summary>
        public static readonly DependencyProperty SerialNoProperty =
            DependencyProperty.Register(
                nameof(SerialNo),
                typeof(int),
                typeof(TestRecord), new PropertyMetadata(1));

        /// <summary>
        /// NaN marks a missing limit. Every comparison with NaN is false, so code testing a sample
        /// against a limit must check double.IsNaN before comparing.
        /// </summary>
        public static readonly DependencyProperty LowLimitProperty =
            DependencyProperty.Register(
                nameof(LowLimit),
                typeof(double),
                typeof(TestRecord), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty HighLimitProperty =
            DependencyProperty.Register(
                nameof(HighLimit),
                typeof(double),
                typeof(TestRecord), new PropertyMetadata(double.NaN));

        /// <summary>
        /// IsSequential and SampleGap default to false and 0.0.
        /// </summary>
        public static readonly DependencyProperty IsSequentialProperty =
            DependencyProperty.Register(
                nameof(IsSequential),
                typeof(bool),
                typeof(TestRecord), new PropertyMetadata(false));

        public static readonly DependencyProperty SampleGapProperty =
            DependencyProperty.Register(
                nameof(SampleGap),
                typeof(double),
                typeof(TestRecord), new PropertyMetadata(0.0));

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(
                nameof(IsSelected),
                typeof(bool),
                typeof(TestRecord), new PropertyMetadata(false));

        public DateTime TestDate
        {
            get { return (DateTime)GetValue(TestDateProperty); }
            set { SetValue(TestDateProperty, value); }
        }

        public User? TestUser
        {
            get { return (User?)GetValue(TestUserProperty); }
            set { SetValue(TestUserProperty, value); }
        }

        public Client? TestClient
        {
            get { return (Client?)GetValue(TestClientProperty); }
            set { SetValue(TestClientProperty, value); }
        }

        public TestRecordType TestType
        {
            get { return (TestRecordType)GetValue(TestTypeProperty); }
            set { SetValue(TestTypeProperty, value); }
        }

        public string PartID
        {
            get { return (string)GetValue(PartIDProperty); }
            set { SetValue(PartIDProperty, value); }
        }

        public string TestID
        {
            get { return (string)GetValue(TestIDProperty); }
            set { SetValue(TestIDProperty, value); }
        }

        public int SerialNo
        {
            get { return (int)GetValue(SerialNoProperty); }
            set { SetValue(SerialNoProperty, value); }
        }

        public double LowLimit
        {
            get { return (double)GetValue(LowLimitProperty); }
            set { SetValue(LowLimitProperty, value); }
        }

        public double HighLimit
        {
            get { return (double)GetValue(HighLimitProperty); }
            set { SetValue(HighLimitProperty, value); }
        }

        public bool IsSequential
        {
            get { return (bool)GetValue(IsSequentialProperty); }
            set { SetValue(IsSequentialProperty, value); }
        }

        public double SampleGap
        {
            get { return (double)GetValue(SampleGapProperty); }
            set { SetValue(SampleGapProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Created once and with no setter, so samples are added and removed in place. Observers of
        /// CollectionChanged see each change, but the derived statistics below raise no
        /// notification of their own.
        /// </summary>
        public ObservableCollection<TestSample> TestSamples { get; } = new ObservableCollection<TestSample>();

        /// <summary>
        /// An empty list returns NaN, because LINQ Average throws on a sequence with no elements.
        /// Results 200, 210 and 220 average to 210.
        /// </summary>
        public double AverageResult => TestSamples.Count > 0 ? TestSamples.Average(s => s.Result) : double.NaN;

        /// <summary>
        /// Max and Min use the same empty-list guard. For 200, 210 and 220 they give 220 and 200.
        /// </summary>
        public double MaxResult => TestSamples.Count > 0 ? TestSamples.Max(s => s.Result) : double.NaN;

        public double MinResult => TestSamples.Count > 0 ? TestSamples.Min(s => s.Result) : double.NaN;

        /// <summary>
        /// The sample standard deviation; 0 with fewer than two samples.
        /// </summary>
        public double StandardDeviation
        {
            get
            {
                // The divisor Count - 1 would be 0 for a single sample, so fewer than two samples
                // returns 0.0 before any division.
                if (TestSamples.Count < 2)
                    return 0.0;
                // The average is read once and reused, since AverageResult recomputes it over the
                // whole list on each access.
                double average = AverageResult;
                // Uses the n - 1 divisor. For 200, 210 and 220 the squared deviations are 100, 0
                // and 100, summing to 200. Dividing by 2 gives 100, and the square root is 10.
                return Math.Sqrt(TestSamples.Sum(s => (s.Result - average) * (s.Result - average)) / (TestSamples.Count - 1));
            }
        }

        public TestRecord() { }
    }
}
