/*
 * Holds a low and a high test limit, decides whether they form a usable range, reports each change
 * through LimitsUpdated and keeps both limits in a per-session JSON state file. Changing
 * SessionCode loads that session's saved limits, and a change to either limit saves both. Loading
 * sets LowLimit before HighLimit, so one load raises two events and writes the file twice. The
 * first of these carries the loaded low with the previous high.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.Json;
using System.IO;

namespace Xact.Controls
{
    public partial class XactTestLimitProvider : UserControl
    {
		public XactTestLimitProvider()
		{
			InitializeComponent();
		}
		public event EventHandler<OnLimitsUpdatedArgs> LimitsUpdated;
		public class OnLimitsUpdatedArgs : EventArgs
        {
			public bool IsLimitsSet { get; private set; }
			public double HighLimit { get; private set; }
			public double LowLimit { get; private set; }

			public OnLimitsUpdatedArgs(bool isLimitsSet, double highLimit, double lowLimit)
            {
                IsLimitsSet = isLimitsSet;
                HighLimit = highLimit;
                LowLimit = lowLimit;
			}
		}

		public static readonly DependencyProperty HighLimitProperty = DependencyProperty.Register("HighLimit", typeof(double), typeof(XactTestLimitProvider), new PropertyMetadata(0.0, new PropertyChangedCallback(OnLimitsChanged)));
		public static readonly DependencyProperty LowLimitProperty = DependencyProperty.Register("LowLimit", typeof(double), typeof(XactTestLimitProvider), new PropertyMetadata(0.0, new PropertyChangedCallback(OnLimitsChanged)));
		public static readonly DependencyProperty IsLimitsSetProperty = DependencyProperty.Register("IsLimitsSet", typeof(bool), typeof(XactTestLimitProvider), new PropertyMetadata(false));

		public static readonly DependencyProperty SessionCodeProperty = DependencyProperty.Register("SessionCode", typeof(string), typeof(XactTestLimitProvider), new PropertyMetadata("", new PropertyChangedCallback(SessionCodeChanged)));

		private static void OnLimitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			XactTestLimitProvider tlp = d as XactTestLimitProvider;
			// Set only when neither limit is NaN and low is strictly below high: low 1 and high 5
			// give true, while low 5 and high 5, or the 0 and 0 defaults, give false.
			tlp.IsLimitsSet = !(double.IsNaN(tlp.HighLimit) || double.IsNaN(tlp.LowLimit) || tlp.LowLimit.CompareTo(tlp.HighLimit) >= 0);
			tlp.LimitsUpdated?.Invoke(tlp, new OnLimitsUpdatedArgs(tlp.IsLimitsSet, tlp.HighLimit, tlp.LowLimit));

			// Saves after notifying, whether or not the new pair is valid.
			tlp.SaveState();
		}

		/// <summary>
		/// Public getters and setters let System.Text.Json read and write it, with the property
		/// names as JSON keys.
		/// </summary>
		public class TestLimitProviderState
		{
			public double LowLimit { get; set; }
			public double HighLimit { get; set; }
		}


		public double HighLimit
		{
			get => (double)GetValue(HighLimitProperty);
			set => SetValue(HighLimitProperty, value);
		}

		public double LowLimit
		{
			get => (double)GetValue(LowLimitProperty);
			set => SetValue(LowLimitProperty, value);
		}

		public bool IsLimitsSet
		{
			get => (bool)GetValue(IsLimitsSetProperty);
			set => SetValue(IsLimitsSetProperty, value);
		}

		private void LoadState()
		{
			if ("" == SessionCode)
				return;

			try
			{
				// Any failure, such as a missing file or unreadable JSON, is swallowed, and the
				// limits keep their current values.
				string path = XactFiles.StateFile(SessionCode + "TestLimitProvider.state.json");
				using (StreamReader reader = new StreamReader(path))
				{
					string testLimitProviderStateJson = reader.ReadToEnd();
					TestLimitProviderState testLimitProviderState = JsonSerializer.Deserialize<TestLimitProviderState>(testLimitProviderStateJson);
					LowLimit = testLimitProviderState.LowLimit;
					HighLimit = testLimitProviderState.HighLimit;
				}
			}
			catch
			{
			}
		}

		private void SaveState()
		{
			if ("" == SessionCode)
				return;

			try
			{
				TestLimitProviderState savedTestLimitProviderState = new TestLimitProviderState();
				savedTestLimitProviderState.LowLimit = LowLimit;
				savedTestLimitProviderState.HighLimit = HighLimit;

				string path = XactFiles.StateFile(SessionCode + "TestLimitProvider.state.json");
				string savedTestLimitProviderStateJson = JsonSerializer.Serialize(savedTestLimitProviderState);
				using (StreamWriter writer = new StreamWriter(path))
				{
					writer.Write(savedTestLimitProviderStateJson);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Switching sessions loads the new session's file. If that file cannot be read, the
		/// previous session's limits stay in place.
		/// </summary>
		private static void SessionCodeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as XactTestLimitProvider).LoadState();
		}

		public string SessionCode
		{
			get { return (string)GetValue(SessionCodeProperty); }
			set { SetValue(SessionCodeProperty, value); }
		}
	}
}
