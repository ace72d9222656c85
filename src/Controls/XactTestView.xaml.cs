/*
 * Code-behind for a test-entry view: client, part and test-ID choices cascade through
 * TestRecordService into the dependent lists and the next serial number, while the Test dependency
 * property holds the record being edited. Assigning or clearing Test toggles IsTestingEnabled,
 * which together with IsInMeasurementMode decides IsSampleAddingEnabled. New tests take limits
 * from TestLimitProvider and IDs from a per-TestType JSON state file; saving stores the record,
 * rewrites that file and clears Test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Text.Json;

namespace Xact.Controls
{
    public partial class XactTestView
    {
        /// <summary>
        /// Filled in place by TestRecordService; because they are observable, bound lists update as
        /// items are added or cleared.
        /// </summary>
        public ObservableCollection<string> PartIDs { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> TestIDs { get; set; } = new ObservableCollection<string>();

        public XactTestView()
        {
            InitializeComponent();
        }

        #region Serial No Display Item Presentation
        /// <summary>
        /// Defaults to 1 and falls back to 1 on every client, part or test selection change until
        /// both a part and a test ID are chosen.
        /// </summary>
        public static readonly DependencyProperty SerialNoProperty =
            DependencyProperty.Register("SerialNo", typeof(int), typeof(XactTestView), new PropertyMetadata(1));

        public int SerialNo
        {
            get { return (int)GetValue(SerialNoProperty); }
            set { SetValue(SerialNoProperty, value); }
        }
        /// <summary>
        /// A new client invalidates both dependent lists, so both are cleared before the part IDs
        /// are refilled for it.
        /// </summary>
        private void ClientComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PartIDs.Clear();
            TestIDs.Clear();
            SerialNo = 1;
            if (ClientComboBox.SelectedItem != null)
                Services.ServiceFactory.TestRecordService.PopulatePartIDs(PartIDs, ClientComboBox.SelectedItem as Models.Client);
        }

        /// <summary>
        /// Looks up test IDs for the client stored on Test rather than the combo box selection, so
        /// it relies on Test being assigned.
        /// </summary>
        private void PartIdComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TestIDs.Clear();
            SerialNo = 1;
            if (PartIdComboBox.SelectedItem != null)
                Services.ServiceFactory.TestRecordService.PopulateTestIDs(TestIDs, Test.TestClient, PartIdComboBox.SelectedItem as string);
        }

        /// <summary>
        /// Resets to 1 first, so the serial stays 1 unless both a part and a test ID are selected,
        /// in which case the service supplies the next number.
        /// </summary>
        private void TestIdComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SerialNo = 1;
            if (PartIdComboBox.SelectedItem != null && TestIdComboBox.SelectedItem != null)
                SerialNo = Services.ServiceFactory.TestRecordService.NextSerialNo(Test.TestClient, PartIdComboBox.SelectedItem as string, TestIdComboBox.SelectedItem as string);
        }
        #endregion

        #region Process Test Creation And Storage

        public static readonly DependencyProperty TestProperty =
           DependencyProperty.Register("Test", typeof(Models.TestRecord), typeof(XactTestView), new PropertyMetadata(OnTestChanged));

        public Models.TestRecord Test
        {
            get { return (Models.TestRecord)GetValue(TestProperty); }
            set { SetValue(TestProperty, value); }
        }

        /// <summary>
        /// Any non-null Test enables testing and null disables it; through IsTestingEnabledChanged
        /// this also recomputes IsSampleAddingEnabled.
        /// </summary>
        private static void OnTestChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as XactTestView).IsTestingEnabled = e.NewValue != null;
        }


        public static readonly DependencyProperty SampleProviderProperty =
           DependencyProperty.Register("SampleProvider", typeof(Models.ITestSampleProvider), typeof(XactTestView), new PropertyMetadata());

        public Models.ITestSampleProvider SampleProvider
        {
            get { return (Models.ITestSampleProvider)GetValue(SampleProviderProperty); }
            set { SetValue(SampleProviderProperty, value); }
        }

        /// <summary>
        /// Copies updated limits onto the open record; with no Test the update is dropped, and
        /// NewTest reads the provider's current limits instead.
        /// </summary>
        private void TestLimitProvider_LimitsUpdated(object sender, XactTestLimitProvider.OnLimitsUpdatedArgs e)
        {
            if (Test!=null)
            {
                Test.HighLimit = e.HighLimit;
                Test.LowLimit = e.LowLimit;
            }
        }

        /// <summary>
        /// Moves the LimitsUpdated subscription from the old provider to the new one, so only the
        /// current provider updates Test and a replaced provider stops calling this view.
        /// </summary>
        private static void OnTestLimitProviderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XactTestView  view = d as XactTestView;
            if (e.OldValue != null)
            {
                (e.OldValue as XactTestLimitProvider).LimitsUpdated -= view.TestLimitProvider_LimitsUpdated;
            }
            if (view.TestLimitProvider != null)
                view.TestLimitProvider.LimitsUpdated += view.TestLimitProvider_LimitsUpdated;
        }


        public static readonly DependencyProperty TestLimitProviderProperty =
           DependencyProperty.Register("TestLimitProvider", typeof(XactTestLimitProvider), typeof(XactTestView), new PropertyMetadata(OnTestLimitProviderChanged));

        public XactTestLimitProvider TestLimitProvider
        {
            get { return (XactTestLimitProvider)GetValue(TestLimitProviderProperty); }
            set { SetValue(TestLimitProviderProperty, value); }
        }

        #endregion

        #region Process Acceptable Test Entry 

        public static readonly DependencyProperty IsTestingEnabledProperty =
            DependencyProperty.Register("IsTestingEnabled", typeof(bool), typeof(XactTestView), new PropertyMetadata(false, IsTestingEnabledChanged));

        private static void IsTestingEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as XactTestView).EvaluateIsSampleAddingEnabled();
        }

        public bool IsTestingEnabled
        {
            get { return (bool)GetValue(IsTestingEnabledProperty); }
            set { SetValue(IsTestingEnabledProperty, value); }
        }


        /// <summary>
        /// Defaults to NONE; its name prefixes the state file, so each test type remembers its own
        /// IDs, e.g. NONE reads NONETestView.state.json.
        /// </summary>
        public static readonly DependencyProperty TestTypeProperty =
            DependencyProperty.Register("TestType", typeof(Models.TestRecordType), typeof(XactTestView), new PropertyMetadata(Models.TestRecordType.NONE));


        public Models.TestRecordType TestType
        {
            get { return (Models.TestRecordType)GetValue(TestTypeProperty); }
            set { SetValue(TestTypeProperty, value); }
        }

        /// <summary>
        /// Restores the last saved client, part and test IDs into Test; it needs Test to be set
        /// first and does nothing without it.
        /// </summary>
        private void LoadState()
        {
            string baseName = this.TestType.ToString();

            if (Test == null) return;

            // Any failure, such as a missing state file on first use or unreadable JSON, is
            // swallowed; fields are assigned in order, so a failure in ClientService.Get leaves
            // PartID and TestID unchanged.
            try
            {
                string fileName = XactFiles.StateFile(baseName + "TestView.state.json");
                using (StreamReader reader = new StreamReader(fileName))
                {
                    string jsonString = reader.ReadToEnd();
                    TestViewState state = JsonSerializer.Deserialize<TestViewState>(jsonString);
                    Test.TestClient = Services.ServiceFactory.ClientService.Get(state.ClientID);
                    Test.PartID = state.PartID;
                    Test.TestID = state.TestID;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Records the open test's client, part and test IDs for the next LoadState of the same
        /// TestType, overwriting the previous file; errors are ignored.
        /// </summary>
        private void SaveState()
        {
            string baseName = this.TestType.ToString();

            if (Test == null) return;

            try
            {
                TestViewState state = new TestViewState();
                state.ClientID = Test.TestClient?.ID;
                state.PartID = Test.PartID;
                state.TestID = Test.TestID;
                string fileName = XactFiles.StateFile(baseName + "TestView.state.json");
                string jsonString = JsonSerializer.Serialize(state);
                using (StreamWriter writer = new StreamWriter(fileName))
                {
                    writer.Write(jsonString);
                }
            }
            catch
            { }
        }
        public class TestViewState
        {
            public string ClientID { get; set; }
            public string PartID { get; set; }
            public string TestID { get; set; }
        }
        /// <summary>
        /// Test is assigned before LoadState, which returns early on null, and assigning it also
        /// enables testing; the limits are a snapshot of the provider at this moment.
        /// </summary>
        private void NewTest()
        {
            Test = new Models.TestRecord
            {
                TestType = this.TestType,
                TestDate = DateTime.Now,
                TestUser = Session.CurrentSession.ActiveUser,
                LowLimit = TestLimitProvider.LowLimit,
                HighLimit = TestLimitProvider.HighLimit,
            };
            LoadState();
            TestDetailsPopup.IsOpen = true;
        }
        /// <summary>
        /// With a test open, YES saves it and NO discards it before a new one starts; CANCEL keeps
        /// the current test untouched.
        /// </summary>
        private void NewTestButton_Click(object sender, RoutedEventArgs e)
        { 
            if (Test != null)
            {
                XactMessageBoxResults result = XactMessageBox.Show(Properties.StaticText.StaticText.XactTestViewXamlWannaSaveTest, XactMessageBoxTypes.WARNING, XactMessageBoxButtons.YESNOCANCEL);
                if (XactMessageBoxResults.YES == result)
                {
                    SaveTest();
                }
                else if (XactMessageBoxResults.CANCEL == result)
                {
                    return;
                }
            }
            NewTest();
        }


        private void SaveTest()
        {
            // A record is never saved empty: with no samples, one is taken from SampleProvider
            // after an info toast.
            if (Test.TestSamples.Count == 0)
            {
                XactToast.NewToast(XactToastType.INFO, Properties.StaticText.StaticText.XactTestViewXamlToastAutoAddSample, false);
                Test.TestSamples.Add(SampleProvider.NewSample());
            }
            // Text typed into the client box that matches no item (SelectedIndex -1) becomes a new
            // client, saved before the test that refers to it.
            if (ClientComboBox.SelectedIndex == -1 && ClientComboBox.Text.Length > 0)
            {
                Test.TestClient = new Models.Client() { Name = ClientComboBox.Text };
                Services.ServiceFactory.ClientService.Save(Test.TestClient);
            }
            Test.SerialNo = SerialNo;
            Services.ServiceFactory.TestRecordService.Save(Test);
            // SaveState must run before Test is cleared, since it returns early on null; clearing
            // Test then disables testing and sample adding.
            SaveState();
            Test = null;
        }
        private void SaveTestButton_Click(object sender, RoutedEventArgs e)
        {
            SaveTest();
        }

        /// <summary>
        /// True once two samples differ in Load by TestLoad's != operator, e.g. loads A, A, B give
        /// true at B; zero or one sample gives false, and leading samples with a null Load are
        /// skipped because load stays null.
        /// </summary>
        bool mixedSamples
        {
            get
            {
                if (Test == null) return false;
                
                Models.TestLoad load = null;
                foreach (Models.TestSample sample in Test.TestSamples)
                {
                    if (load == null)
                    {
                        load = sample.Load;
                        continue;
                    }

                    if (sample.Load != load) return true;
                }
                return false;
            }
        }

        private void AddSampleButton_Click(object sender, RoutedEventArgs e)
        {
            Models.TestSample newSample = SampleProvider.NewSample();
            // Prompts only when the test is still uniform and non-empty and the new load differs
            // from TestSamples[0], the newest sample because inserts go to the front.
            if (!mixedSamples && Test.TestSamples.Count>0)
            {
                if (newSample.Load != Test.TestSamples[0].Load)
                {
                    XactMessageBoxResults result = XactMessageBox.Show(Properties.StaticText.StaticText.XactTestViewXamlDifferentMethod, XactMessageBoxTypes.WARNING, XactMessageBoxButtons.YESNOCANCEL);
                    // YES saves and replaces the test, so the sample lands in the new Test; NO
                    // adds it here, making the test mixed so later load changes no longer prompt;
                    // CANCEL drops it.
                    if (XactMessageBoxResults.YES == result)
                    {
                        SaveTest();
                        NewTest();
                    }
                    else if (XactMessageBoxResults.CANCEL == result)
                    {
                        return;
                    }
                }
            }
            Test.TestSamples.Insert(0, newSample);
        }

        private void RemoveSampleButton_Click(object sender, RoutedEventArgs e)
        {
            XactMessageBoxResults result = XactMessageBox.Show(Properties.StaticText.StaticText.XactTestViewXamlOperationCannotBeUndone, XactMessageBoxTypes.WARNING, XactMessageBoxButtons.YESNO);
            if (XactMessageBoxResults.YES == result)
            {
                // The sample removed is the clicked button's DataContext, and only after the user
                // confirms with YES.
                Test.TestSamples.Remove((sender as Button).DataContext as Models.TestSample);
            }
        }
        #endregion

        #region Manually Add Sample

        /// <summary>
        /// Derived value, recomputed as IsInMeasurementMode &amp;&amp; IsTestingEnabled whenever
        /// either changes, so a direct assignment is overwritten by the next such change.
        /// </summary>
        public bool IsSampleAddingEnabled
        {
            get { return (bool)GetValue(IsSampleAddingEnabledProperty); }
            set { SetValue(IsSampleAddingEnabledProperty, value); }
        }

        public static readonly DependencyProperty IsSampleAddingEnabledProperty =
            DependencyProperty.Register("IsSampleAddingEnabled", typeof(bool), typeof(XactTestView), new PropertyMetadata(false));

        /// <summary>
        /// E.g. measurement mode on with no Test gives false; assigning Test flips IsTestingEnabled
        /// and then this to true.
        /// </summary>
        private void EvaluateIsSampleAddingEnabled()
        {
            IsSampleAddingEnabled = IsInMeasurementMode && IsTestingEnabled;
        }

        private static void IsInMeasurementModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as XactTestView).EvaluateIsSampleAddingEnabled();
        }

        public bool IsInMeasurementMode
        {
            get { return (bool)GetValue(IsInMeasurementModeProperty); }
            set { SetValue(IsInMeasurementModeProperty, value); }
        }

        public static readonly DependencyProperty IsInMeasurementModeProperty =
            DependencyProperty.Register("IsInMeasurementMode", typeof(bool), typeof(XactTestView), new PropertyMetadata(false, IsInMeasurementModeChanged));

        #endregion
    }
}
