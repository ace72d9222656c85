/*
 * Lists test records, filters them through the test record service and turns one record or a
 * chosen set into PDF reports that are saved or opened at once. Selection is kept twice, in each
 * record's IsSelected flag and in SelectedTestRecords, and every change writes the list's count to
 * SelectedReportCount, whose change callback derives HasReportsSelected and IsEverythingSelected
 * against the service's EnabledModels. The client and part ID pickers cascade: a client fills
 * PartIDs, and a client plus part ID fills TestIDs. All report handlers share one
 * ReportConfiguraion and only set its OutputFile before building a TestReport from it.
 */
using AppView;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xact.Controls;
using Xact.Models;
using Xact.Properties.StaticText;
using Xact.Reports;
using static Xact.Reports.TestReport;
using Xact.Services;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for TestRecordListView.xaml
    /// </summary>
    public partial class TestRecordListView : UserControl, IXactMasterView
    {
        /// <summary>
        /// Filled by the service for the chosen client and emptied whenever the client changes.
        /// </summary>
        public ObservableCollection<string> PartIDs { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// Filled only when both a client and a part ID are chosen.
        /// </summary>
        public ObservableCollection<string> TestIDs { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// Must stay in step with the IsSelected flags of its records; its count is copied into
        /// SelectedReportCount after each change.
        /// </summary>
        private List<TestRecord> SelectedTestRecords { get; } = new List<TestRecord>();

        public TestRecordListView()
        {
            // One configuration object serves every report from this view; each export changes
            // only its OutputFile.
            ReportConfiguraion = new TestReportConfiguration();
            DataContext = this;
            InitializeComponent();
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            XactMessageBoxResults result = XactMessageBox.Show(
                StaticText.TestRecordListViewXamlOperationCannotBeUndone,
                XactMessageBoxTypes.WARNING, XactMessageBoxButtons.YESNO);
            if (XactMessageBoxResults.YES == result)
            {
                // The row's button carries that row's record as its DataContext.
                TestRecord testRecord = (sender as Button).DataContext as TestRecord;
                ServiceFactory.TestRecordService.Delete(testRecord);
                // The record leaves the selection too, so a later combined report or bulk delete
                // does not reach it.
                testRecord.IsSelected = false;
                SelectedTestRecords.Remove(testRecord);
                SelectedReportCount = SelectedTestRecords.Count;
                // A record deleted unselected leaves the count as it was, so the flags are
                // recomputed against the shorter list here.
                SelectedReportCountChanged(this, new DependencyPropertyChangedEventArgs(SelectedReportCountProperty, SelectedReportCount, SelectedReportCount));
            }
        }

        /// <summary>
        /// Flags are cleared before the list is emptied, since the list is the only way to reach
        /// the selected records; setting the count to zero updates the flags through the change
        /// callback.
        /// </summary>
        private void ClearSelected()
        {
            foreach (var rec in SelectedTestRecords) rec.IsSelected = false;
            SelectedTestRecords.Clear();
            SelectedReportCount = SelectedTestRecords.Count;
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // Any selection from the earlier result is dropped so that no record outside the new
            // result stays selected.
            ClearSelected();

            ITestRecordService testRecordService = ServiceFactory.TestRecordService;
            // An empty type box is sent as TestRecordType.NONE, the same value the clear button
            // sends.
            TestRecordType testRecordType = TestTypeComboBox.SelectedItem == null ? TestRecordType.NONE : (TestRecordType)TestTypeComboBox.SelectedItem;
            Client client = ClientComboBox.SelectedItem as Client;
            DateTime? startDate = StartDateDatePicker.SelectedDate;
            // The chosen end date is moved to midnight of the next day: picking the 5th sends
            // 00:00 on the 6th, so times during the 5th fall before that bound.
            DateTime? endDate = EndDateDatePicker.SelectedDate == null ? null : EndDateDatePicker.SelectedDate.Value.AddDays(1);
            // The ID boxes are read by their Text, so a typed value is used as well as a picked
            // one.
            testRecordService.Filter(testRecordType, client, startDate, endDate, TestIdComboBox.Text, PartIdComboBox.Text);
        }

        private void ClearSearchParamsButton_Click(object sender, RoutedEventArgs e)
        {
            ClearSelected();

            TestTypeComboBox.SelectedItem = TestRecordType.NONE;
            ClientComboBox.Text = "";
            ClientComboBox.SelectedItem = null;
            StartDateDatePicker.SelectedDate = null;
            EndDateDatePicker.SelectedDate = null;
            TestIdComboBox.SelectedItem = null;
            PartIdComboBox.SelectedItem = null;
            // Re-runs the filter with the same empty values the controls were just reset to.
            ServiceFactory.TestRecordService.Filter(TestRecordType.NONE, null, null, null, "", "");
        }

        private void ClientComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both lower lists are emptied first, so clearing the client leaves them empty.
            PartIDs.Clear();
            TestIDs.Clear();

            if (ClientComboBox.SelectedItem != null)
                ServiceFactory.TestRecordService.PopulatePartIDs(PartIDs, ClientComboBox.SelectedItem as Client);
        }

        private void PartIdComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TestIDs.Clear();

            // A part ID alone is not enough, since the service looks test IDs up per client and
            // part.
            if (PartIdComboBox.SelectedItem != null && ClientComboBox.SelectedItem != null)
                ServiceFactory.TestRecordService.PopulateTestIDs(TestIDs, ClientComboBox.SelectedItem as Client, PartIdComboBox.SelectedItem as string);
        }

        public TestReportConfiguration ReportConfiguraion
        {
            get { return (TestReportConfiguration)GetValue(ReportConfiguraionProperty); }
            set { SetValue(ReportConfiguraionProperty, value); }
        }
        public static readonly DependencyProperty ReportConfiguraionProperty =
            DependencyProperty.Register("ReportConfiguraion", typeof(TestReportConfiguration), typeof(TestRecordListView), new PropertyMetadata());

        public bool HasReportsSelected
        {
            get { return (bool)GetValue(HasReportsSelectedProperty); }
            set { SetValue(HasReportsSelectedProperty, value); }
        }
        public static readonly DependencyProperty HasReportsSelectedProperty =
            DependencyProperty.Register("HasReportsSelected", typeof(bool), typeof(TestRecordListView), new PropertyMetadata(false));

        public bool IsEverythingSelected
        {
            get { return (bool)GetValue(IsEverythingSelectedProperty); }
            set { SetValue(IsEverythingSelectedProperty, value); }
        }
        public static readonly DependencyProperty IsEverythingSelectedProperty =
            DependencyProperty.Register("IsEverythingSelected", typeof(bool), typeof(TestRecordListView), new PropertyMetadata(false));

        /// <summary>
        /// Derives both flags from the new count. With 3 enabled records, a count of 3 sets both
        /// true and a count of 2 sets only HasReportsSelected; the greater-than-zero test keeps
        /// IsEverythingSelected false when there are no enabled records and nothing is selected.
        /// </summary>
        public static void SelectedReportCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TestRecordListView).HasReportsSelected = (int)e.NewValue > 0;
            (d as TestRecordListView).IsEverythingSelected = ((int)e.NewValue > 0) && ((int)e.NewValue == ServiceFactory.TestRecordService.EnabledModels.Count);
        }

        public int SelectedReportCount
        {
            get { return (int)GetValue(SelectedReportCountProperty); }
            set { SetValue(SelectedReportCountProperty, value); }
        }
        /// <summary>
        /// WPF runs the callback only when the stored count really changes.
        /// </summary>
        public static readonly DependencyProperty SelectedReportCountProperty =
            DependencyProperty.Register("SelectedReportCount", typeof(int), typeof(TestRecordListView),
                new PropertyMetadata(0, new PropertyChangedCallback(SelectedReportCountChanged)));

        private void SaveReportButton_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlgPDF = new SaveFileDialog();
            dlgPDF.Filter = StaticText.TestRecordListViewXamlPdfFile;
            dlgPDF.FilterIndex = 0;
            dlgPDF.RestoreDirectory = true;
            // ShowDialog returns a nullable bool, and a cancel gives false, so nothing is written
            // then.
            if ((bool)dlgPDF.ShowDialog())
            {
                ReportConfiguraion.OutputFile = dlgPDF.FileName;
                TestReport report = new TestReport(ReportConfiguraion);
                report.AddTestRecord((sender as Button).DataContext as TestRecord);
                try
                {
                    report.CreateReport();
                }
                catch (Exception ex)
                {
                    // A report that could not be written, say to a locked file, is told of.
                    XactToast.NewToast(XactToastType.ERROR, ex.Message);
                }
            }

            // The button's Tag holds the popup it sits in, which is closed whether the user saved
            // or cancelled.
            Popup popup = (sender as Button).Tag as Popup;
            popup.IsOpen = false;
        }

        private void ViewReportButton_Click(object sender, RoutedEventArgs e)
        {
            // A fresh temporary file with a .pdf extension is used on each view, so the shell
            // opens it with the PDF handler and earlier viewed reports are not overwritten. Only
            // its name is made here, so no empty file is left beside it.
            ReportConfiguraion.OutputFile = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), ".pdf");
            TestReport report = new TestReport(ReportConfiguraion);
            report.AddTestRecord((sender as Button).DataContext as TestRecord);
            report.CreateReport();
            // Shell execution is needed to open a document through its file association and not as
            // a program.
            Process.Start(new ProcessStartInfo() { FileName = ReportConfiguraion.OutputFile, UseShellExecute = true, Verb = "open" });

            Popup popup = (sender as Button).Tag as Popup;
            popup.IsOpen = false;
        }

        /// <summary>
        /// The record's own IsSelected flag decides whether this click adds or removes it.
        /// </summary>
        private void ReportSelectToggleButton_Click(object sender, RoutedEventArgs e)
        {
            TestRecord testRecord = (sender as ToggleButton).DataContext as TestRecord;
            if (testRecord.IsSelected)
            {
                testRecord.IsSelected = false;
                SelectedTestRecords.Remove(testRecord);
                SelectedReportCount = SelectedTestRecords.Count;
            }
            else
            {
                testRecord.IsSelected = true;
                SelectedTestRecords.Add(testRecord);
                SelectedReportCount = SelectedTestRecords.Count;
            }
        }

        /// <summary>
        /// Puts every selected record into one report, in the order they were selected.
        /// </summary>
        private void SaveCombinationReportButton_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlgPDF = new SaveFileDialog();
            dlgPDF.Filter = StaticText.TestRecordListViewXamlPdfFile;
            dlgPDF.FilterIndex = 0;
            dlgPDF.RestoreDirectory = true;
            if ((bool)dlgPDF.ShowDialog())
            {
                ReportConfiguraion.OutputFile = dlgPDF.FileName;
                TestReport report = new TestReport(ReportConfiguraion);
                // If nothing is selected, the report is built with no records.
                foreach (var testRecord in SelectedTestRecords) report.AddTestRecord(testRecord);
                try
                {
                    report.CreateReport();
                }
                catch (Exception ex)
                {
                    XactToast.NewToast(XactToastType.ERROR, ex.Message);
                }
            }

            Popup popup = (sender as Button).Tag as Popup;
            popup.IsOpen = false;
        }

        /// <summary>
        /// Like the single view, but with every selected record in one temporary PDF.
        /// </summary>
        private void ViewCombinationReportButton_Click(object sender, RoutedEventArgs e)
        {
            ReportConfiguraion.OutputFile = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), ".pdf");
            TestReport report = new TestReport(ReportConfiguraion);
            foreach (var testRecord in SelectedTestRecords) report.AddTestRecord(testRecord);
            report.CreateReport();
            Process.Start(new ProcessStartInfo() { FileName = ReportConfiguraion.OutputFile, UseShellExecute = true, Verb = "open" });

            Popup popup = (sender as Button).Tag as Popup;
            popup.IsOpen = false;
        }

        private void DeleteSelectedButton_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, no confirmation is shown.
            if (SelectedTestRecords.Count == 0) return;

            XactMessageBoxResults result = XactMessageBox.Show(
                StaticText.TestRecordListViewXamlOperationCannotBeUndone,
                XactMessageBoxTypes.WARNING, XactMessageBoxButtons.YESNO);
            if (XactMessageBoxResults.YES != result) return;

            // Each record is unselected and deleted; ClearSelected then empties the list and
            // resets the count to zero.
            foreach (var testRecord in SelectedTestRecords)
            {
                testRecord.IsSelected = false;
                ServiceFactory.TestRecordService.Delete(testRecord);
            }
            ClearSelected();
        }

        private void SelectAllToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Works as a toggle: when everything is already selected, a click clears the
            // selection.
            if (IsEverythingSelected)
            {
                ClearSelected();
            }
            else
            {
                // The list is emptied first so that records selected earlier are not added a
                // second time.
                ClearSelected();
                foreach (TestRecord testRecord in ServiceFactory.TestRecordService.EnabledModels)
                {
                    testRecord.IsSelected = true;
                    SelectedTestRecords.Add(testRecord);
                }
                // The count is set once after the loop, so the flags are recomputed a single time.
                SelectedReportCount = SelectedTestRecords.Count;
            }
        }
    }
}
