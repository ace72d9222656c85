namespace Xact.Properties.StaticText;

using System.Reflection;


/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
public class StaticText {

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    private StaticText() {
    }

    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    private static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Xact.Properties.StaticText.StaticText", typeof(StaticText).GetTypeInfo().Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    private static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }

    private static string GetString(string name) => ResourceManager.GetString(name, resourceCulture);

    public static string AppView_BrinellTestMethodButton_Content {
        get {
            return GetString("AppView_BrinellTestMethodButton_Content");
        }
    }

    public static string AppView_BrinellButton_Content {
        get {
            return GetString("AppView_BrinellButton_Content");
        }
    }

    public static string AppView_BrinellIndentorButton_Content {
        get {
            return GetString("AppView_BrinellIndentorButton_Content");
        }
    }

    public static string AppView_BrinellTestLoadsButton_Content {
        get {
            return GetString("AppView_BrinellTestLoadsButton_Content");
        }
    }

    public static string AppView_CalibrationButton_Content {
        get {
            return GetString("AppView_CalibrationButton_Content");
        }
    }

    public static string AppView_CamConfigButton_Content {
        get {
            return GetString("AppView_CamConfigButton_Content");
        }
    }

    public static string AppView_CompanyProfileButton_Content {
        get {
            return GetString("AppView_CompanyProfileButton_Content");
        }
    }

    public static string AppView_CustomersButton_Content {
        get {
            return GetString("AppView_CustomersButton_Content");
        }
    }

    public static string AppView_KnoopButton_Content {
        get {
            return GetString("AppView_KnoopButton_Content");
        }
    }

    public static string AppView_KnoopTestLoadsButton_Content {
        get {
            return GetString("AppView_KnoopTestLoadsButton_Content");
        }
    }

    public static string AppView_LogoutButton_Content {
        get {
            return GetString("AppView_LogoutButton_Content");
        }
    }

    public static string AppView_ObjectiveButton_Content {
        get {
            return GetString("AppView_ObjectiveButton_Content");
        }
    }

    public static string AppView_OperatorsButton_Content {
        get {
            return GetString("AppView_OperatorsButton_Content");
        }
    }

    public static string AppView_RecordsButton_Content {
        get {
            return GetString("AppView_RecordsButton_Content");
        }
    }

    public static string AppView_RockwellButton_Content {
        get {
            return GetString("AppView_RockwellButton_Content");
        }
    }

    public static string AppView_SettingsButton_Content {
        get {
            return GetString("AppView_SettingsButton_Content");
        }
    }

    public static string AppView_TestingButton_Content {
        get {
            return GetString("AppView_TestingButton_Content");
        }
    }

    public static string AppView_TestRecordsButton_Content {
        get {
            return GetString("AppView_TestRecordsButton_Content");
        }
    }

    public static string AppView_VickersButton_Content {
        get {
            return GetString("AppView_VickersButton_Content");
        }
    }

    public static string AppView_VickersTestLoadsButton_Content {
        get {
            return GetString("AppView_VickersTestLoadsButton_Content");
        }
    }

    public static string AppViewXactVersion {
        get {
            return GetString("AppViewXactVersion");
        }
    }

    public static string BrinellCalibrationView_Title {
        get {
            return GetString("BrinellCalibrationView_Title");
        }
    }

    public static string BrinellCalibrationViewObjectiveXaml {
        get {
            return GetString("BrinellCalibrationViewObjectiveXaml");
        }
    }

    public static string BrinellIndentorListViewDiameterMmXaml {
        get {
            return GetString("BrinellIndentorListViewDiameterMmXaml");
        }
    }

    public static string BrinellIndentorListViewDiameterXaml {
        get {
            return GetString("BrinellIndentorListViewDiameterXaml");
        }
    }

    public static string BrinellIndentorListViewEnabledXaml {
        get {
            return GetString("BrinellIndentorListViewEnabledXaml");
        }
    }

    public static string BrinellIndentorListViewOperationCannotBeUndone {
        get {
            return GetString("BrinellIndentorListViewOperationCannotBeUndone");
        }
    }

    public static string BrinellIndentorListViewSaveXaml {
        get {
            return GetString("BrinellIndentorListViewSaveXaml");
        }
    }

    public static string BrinellTestDetails_IndentorsComboBox_Text {
        get {
            return GetString("BrinellTestDetails_IndentorsComboBox_Text");
        }
    }

    public static string CalibrationListView_BrinellButton_Text {
        get {
            return GetString("CalibrationListView_BrinellButton_Text");
        }
    }

    public static string CalibrationListView_CoefficientTextBlock_Text {
        get {
            return GetString("CalibrationListView_CoefficientTextBlock_Text");
        }
    }

    public static string CalibrationListView_ImportButton_Text {
        get {
            return GetString("CalibrationListView_ImportButton_Text");
        }
    }

    public static string CalibrationListView_KnoopButton_Text {
        get {
            return GetString("CalibrationListView_KnoopButton_Text");
        }
    }

    public static string CalibrationListView_MeasuredLengthTextBlock_Text {
        get {
            return GetString("CalibrationListView_MeasuredLengthTextBlock_Text");
        }
    }

    public static string CalibrationListView_MicrometerButton_Text {
        get {
            return GetString("CalibrationListView_MicrometerButton_Text");
        }
    }

    public static string CalibrationListView_RealLengthTextBlock_Text {
        get {
            return GetString("CalibrationListView_RealLengthTextBlock_Text");
        }
    }

    public static string CalibrationListView_VickersButton_Text {
        get {
            return GetString("CalibrationListView_VickersButton_Text");
        }
    }

    public static string CalibrationListViewCalibrationCoefficient {
        get {
            return GetString("CalibrationListViewCalibrationCoefficient");
        }
    }

    public static string CalibrationListViewObjective {
        get {
            return GetString("CalibrationListViewObjective");
        }
    }

    public static string CalibrationListViewXamlCalibrationFile {
        get {
            return GetString("CalibrationListViewXamlCalibrationFile");
        }
    }

    public static string CalibrationListViewXamlOperationCannotBeUndone {
        get {
            return GetString("CalibrationListViewXamlOperationCannotBeUndone");
        }
    }

    public static string ClientListView_ClientNameTextBlock_Text {
        get {
            return GetString("ClientListView_ClientNameTextBlock_Text");
        }
    }

    public static string ClientListViewCustomersupplierName {
        get {
            return GetString("ClientListViewCustomersupplierName");
        }
    }

    public static string ClientListViewSave {
        get {
            return GetString("ClientListViewSave");
        }
    }

    public static string ClientListViewXamlOperationCannotBeUndone {
        get {
            return GetString("ClientListViewXamlOperationCannotBeUndone");
        }
    }

    public static string CompanyProfileView_AddressTextBlock_Text {
        get {
            return GetString("CompanyProfileView_AddressTextBlock_Text");
        }
    }

    public static string CompanyProfileView_CityTextBlock_Text {
        get {
            return GetString("CompanyProfileView_CityTextBlock_Text");
        }
    }

    public static string CompanyProfileView_CompanyLogoTextBlock_Text {
        get {
            return GetString("CompanyProfileView_CompanyLogoTextBlock_Text");
        }
    }

    public static string CompanyProfileView_CompanyNameTextBlock_Text {
        get {
            return GetString("CompanyProfileView_CompanyNameTextBlock_Text");
        }
    }

    public static string CompanyProfileView_CountryTextBlock_Text {
        get {
            return GetString("CompanyProfileView_CountryTextBlock_Text");
        }
    }

    public static string CompanyProfileView_EmailTextBlock_Text {
        get {
            return GetString("CompanyProfileView_EmailTextBlock_Text");
        }
    }

    public static string CompanyProfileView_FaxTextBlock_Text {
        get {
            return GetString("CompanyProfileView_FaxTextBlock_Text");
        }
    }

    public static string CompanyProfileView_PhoneTextBlock_Text {
        get {
            return GetString("CompanyProfileView_PhoneTextBlock_Text");
        }
    }

    public static string CompanyProfileView_PostalCodeTextBlock_Text {
        get {
            return GetString("CompanyProfileView_PostalCodeTextBlock_Text");
        }
    }

    public static string CompanyProfileView_SelecFileButton_Content {
        get {
            return GetString("CompanyProfileView_SelecFileButton_Content");
        }
    }

    public static string CompanyProfileView_StateTextBlock_Text {
        get {
            return GetString("CompanyProfileView_StateTextBlock_Text");
        }
    }

    public static string CompanyProfileView_WebSiteTextBlock_Text {
        get {
            return GetString("CompanyProfileView_WebSiteTextBlock_Text");
        }
    }

    public static string CompanyProfileViewXamlPictureFiles {
        get {
            return GetString("CompanyProfileViewXamlPictureFiles");
        }
    }

    public static string GLOBAL_SAVE {
        get {
            return GetString("GLOBAL_SAVE");
        }
    }

    public static string KnoopCalibrationView_Title {
        get {
            return GetString("KnoopCalibrationView_Title");
        }
    }

    public static string KnoopCalibrationViewObjective {
        get {
            return GetString("KnoopCalibrationViewObjective");
        }
    }

    public static string KnoopTestDetailsHk {
        get {
            return GetString("KnoopTestDetailsHk");
        }
    }

    public static string LoginView_HeadingTextBlock_Text {
        get {
            return GetString("LoginView_HeadingTextBlock_Text");
        }
    }

    public static string LoginView_LoginErrorTextBlock_Text {
        get {
            return GetString("LoginView_LoginErrorTextBlock_Text");
        }
    }

    public static string LoginView_PasswordTextBlock_Text {
        get {
            return GetString("LoginView_PasswordTextBlock_Text");
        }
    }

    public static string LoginView_SignInButton_Content {
        get {
            return GetString("LoginView_SignInButton_Content");
        }
    }

    public static string LoginView_UserNameTextBlock_Text {
        get {
            return GetString("LoginView_UserNameTextBlock_Text");
        }
    }

    public static string MainWindowXamlRevokedLicense {
        get {
            return GetString("MainWindowXamlRevokedLicense");
        }
    }

    public static string MicrometerCalibrationView_RealLengthTextBlock_Title {
        get {
            return GetString("MicrometerCalibrationView_RealLengthTextBlock_Title");
        }
    }

    public static string MicrometerCalibrationView_Title {
        get {
            return GetString("MicrometerCalibrationView_Title");
        }
    }

    public static string MicrometerCalibrationViewObjective {
        get {
            return GetString("MicrometerCalibrationViewObjective");
        }
    }

    public static string ObjectiveListViewEnabled {
        get {
            return GetString("ObjectiveListViewEnabled");
        }
    }

    public static string ObjectiveListViewMagnification {
        get {
            return GetString("ObjectiveListViewMagnification");
        }
    }

    public static string ObjectiveListViewSave {
        get {
            return GetString("ObjectiveListViewSave");
        }
    }

    public static string ObjectiveListViewXamlOperationCannotBeUndone {
        get {
            return GetString("ObjectiveListViewXamlOperationCannotBeUndone");
        }
    }

    public static string RegistrationViewActivate {
        get {
            return GetString("RegistrationViewActivate");
        }
    }

    public static string RegistrationViewLoginName {
        get {
            return GetString("RegistrationViewLoginName");
        }
    }

    public static string RegistrationViewPassword {
        get {
            return GetString("RegistrationViewPassword");
        }
    }

    public static string RegistrationViewRequest {
        get {
            return GetString("RegistrationViewRequest");
        }
    }

    public static string RegistrationViewRequestFailed {
        get {
            return GetString("RegistrationViewRequestFailed");
        }
    }

    public static string RegistrationViewSerialId {
        get {
            return GetString("RegistrationViewSerialId");
        }
    }

    public static string RegistrationViewSoftwareActivation {
        get {
            return GetString("RegistrationViewSoftwareActivation");
        }
    }

    public static string RegistrationViewToken {
        get {
            return GetString("RegistrationViewToken");
        }
    }

    public static string RegistrationViewUnlockCode {
        get {
            return GetString("RegistrationViewUnlockCode");
        }
    }

    public static string Session_GuestUser_Name {
        get {
            return GetString("Session_GuestUser_Name");
        }
    }

    public static string Session_SuperUser_Name {
        get {
            return GetString("Session_SuperUser_Name");
        }
    }

    public static string TestLoadListViewEnabled {
        get {
            return GetString("TestLoadListViewEnabled");
        }
    }

    public static string TestLoadListViewLoad {
        get {
            return GetString("TestLoadListViewLoad");
        }
    }

    public static string TestLoadListViewLoadKg {
        get {
            return GetString("TestLoadListViewLoadKg");
        }
    }

    public static string TestLoadListViewSave {
        get {
            return GetString("TestLoadListViewSave");
        }
    }

    public static string TestLoadListViewXamlOperationCannotBeUndone {
        get {
            return GetString("TestLoadListViewXamlOperationCannotBeUndone");
        }
    }

    public static string TestRecordListViewAverageResult {
        get {
            return GetString("TestRecordListViewAverageResult");
        }
    }

    public static string TestRecordListViewCustomersupplier {
        get {
            return GetString("TestRecordListViewCustomersupplier");
        }
    }

    public static string TestRecordListViewEndDate {
        get {
            return GetString("TestRecordListViewEndDate");
        }
    }

    public static string TestRecordListViewHighLimit {
        get {
            return GetString("TestRecordListViewHighLimit");
        }
    }

    public static string TestRecordListViewSampleGap {
        get {
            return GetString("TestRecordListViewSampleGap");
        }
    }

    public static string TestRecordListViewIncludeGraph {
        get {
            return GetString("TestRecordListViewIncludeGraph");
        }
    }

    public static string TestRecordListViewLowLimit {
        get {
            return GetString("TestRecordListViewLowLimit");
        }
    }

    public static string TestRecordListViewMaxResult {
        get {
            return GetString("TestRecordListViewMaxResult");
        }
    }

    public static string TestRecordListViewMinResult {
        get {
            return GetString("TestRecordListViewMinResult");
        }
    }

    public static string TestRecordListViewOperator {
        get {
            return GetString("TestRecordListViewOperator");
        }
    }

    public static string TestRecordListViewSampleCount {
        get {
            return GetString("TestRecordListViewSampleCount");
        }
    }

    public static string TestRecordListViewStandardDeviation {
        get {
            return GetString("TestRecordListViewStandardDeviation");
        }
    }

    public static string TestRecordListViewStartDate {
        get {
            return GetString("TestRecordListViewStartDate");
        }
    }

    public static string TestRecordListViewTestDate {
        get {
            return GetString("TestRecordListViewTestDate");
        }
    }

    public static string TestRecordListViewTestType {
        get {
            return GetString("TestRecordListViewTestType");
        }
    }

    public static string TestRecordListViewXamlOperationCannotBeUndone {
        get {
            return GetString("TestRecordListViewXamlOperationCannotBeUndone");
        }
    }

    public static string TestRecordListViewXamlPdfFile {
        get {
            return GetString("TestRecordListViewXamlPdfFile");
        }
    }

    public static string TestReportAvrg {
        get {
            return GetString("TestReportAvrg");
        }
    }

    public static string TestReportClientName {
        get {
            return GetString("TestReportClientName");
        }
    }

    public static string TestReportLimHi {
        get {
            return GetString("TestReportLimHi");
        }
    }

    public static string TestReportLimits {
        get {
            return GetString("TestReportLimits");
        }
    }

    public static string TestReportLimLo {
        get {
            return GetString("TestReportLimLo");
        }
    }

    public static string TestReportOperator {
        get {
            return GetString("TestReportOperator");
        }
    }

    public static string TestReportResultAverage {
        get {
            return GetString("TestReportResultAverage");
        }
    }

    public static string TestReportSampleCount {
        get {
            return GetString("TestReportSampleCount");
        }
    }

    public static string TestReportSamples {
        get {
            return GetString("TestReportSamples");
        }
    }

    public static string TestReportStdDev {
        get {
            return GetString("TestReportStdDev");
        }
    }

    public static string TestReportTitle {
        get {
            return GetString("TestReportTitle");
        }
    }

    public static string TestReportApprovedBy {
        get {
            return GetString("TestReportApprovedBy");
        }
    }

    public static string TestReportSampleGap {
        get {
            return GetString("TestReportSampleGap");
        }
    }

    public static string ToupcamConfigViewAutoExposure {
        get {
            return GetString("ToupcamConfigViewAutoExposure");
        }
    }

    public static string ToupcamConfigViewAutoExposureTarget {
        get {
            return GetString("ToupcamConfigViewAutoExposureTarget");
        }
    }

    public static string ToupcamConfigViewAutoWhiteBalance {
        get {
            return GetString("ToupcamConfigViewAutoWhiteBalance");
        }
    }

    public static string ToupcamConfigViewBrightness {
        get {
            return GetString("ToupcamConfigViewBrightness");
        }
    }

    public static string ToupcamConfigViewContrast {
        get {
            return GetString("ToupcamConfigViewContrast");
        }
    }

    public static string ToupcamConfigViewGamma {
        get {
            return GetString("ToupcamConfigViewGamma");
        }
    }

    public static string ToupcamConfigViewHorizontalFlip {
        get {
            return GetString("ToupcamConfigViewHorizontalFlip");
        }
    }

    public static string ToupcamConfigViewHue {
        get {
            return GetString("ToupcamConfigViewHue");
        }
    }

    public static string ToupcamConfigViewLoadDefaults {
        get {
            return GetString("ToupcamConfigViewLoadDefaults");
        }
    }

    public static string ToupcamConfigViewSaturation {
        get {
            return GetString("ToupcamConfigViewSaturation");
        }
    }

    public static string ToupcamConfigViewSave {
        get {
            return GetString("ToupcamConfigViewSave");
        }
    }

    public static string ToupcamConfigViewTemperature {
        get {
            return GetString("ToupcamConfigViewTemperature");
        }
    }

    public static string ToupcamConfigViewTint {
        get {
            return GetString("ToupcamConfigViewTint");
        }
    }

    public static string ToupcamConfigViewVertialFlip {
        get {
            return GetString("ToupcamConfigViewVertialFlip");
        }
    }

    public static string UserListView_FullNameTextBlock_Text {
        get {
            return GetString("UserListView_FullNameTextBlock_Text");
        }
    }

    public static string UserListView_UserNameTextBlock_Text {
        get {
            return GetString("UserListView_UserNameTextBlock_Text");
        }
    }

    public static string UserListViewAdmin {
        get {
            return GetString("UserListViewAdmin");
        }
    }

    public static string UserListViewName {
        get {
            return GetString("UserListViewName");
        }
    }

    public static string UserListViewOperatorId {
        get {
            return GetString("UserListViewOperatorId");
        }
    }

    public static string UserListViewPassword {
        get {
            return GetString("UserListViewPassword");
        }
    }

    public static string UserListViewSave {
        get {
            return GetString("UserListViewSave");
        }
    }

    public static string UserListViewXamlOperationCannotBeUndone {
        get {
            return GetString("UserListViewXamlOperationCannotBeUndone");
        }
    }

    public static string VickersCalibrationView_CancelButton_Content {
        get {
            return GetString("VickersCalibrationView_CancelButton_Content");
        }
    }

    public static string VickersCalibrationView_HardnessValueTextBlock_Text {
        get {
            return GetString("VickersCalibrationView_HardnessValueTextBlock_Text");
        }
    }

    public static string VickersCalibrationView_LabelTextBlock_Text {
        get {
            return GetString("VickersCalibrationView_LabelTextBlock_Text");
        }
    }

    public static string VickersCalibrationView_MeasuredLengthTextBlock_Text {
        get {
            return GetString("VickersCalibrationView_MeasuredLengthTextBlock_Text");
        }
    }

    public static string VickersCalibrationView_RealLengthTextBlock_Text {
        get {
            return GetString("VickersCalibrationView_RealLengthTextBlock_Text");
        }
    }

    public static string VickersCalibrationView_SaveButton_Content {
        get {
            return GetString("VickersCalibrationView_SaveButton_Content");
        }
    }

    public static string VickersCalibrationView_TestLoadTextBlock_Text {
        get {
            return GetString("VickersCalibrationView_TestLoadTextBlock_Text");
        }
    }

    public static string VickersCalibrationView_Title {
        get {
            return GetString("VickersCalibrationView_Title");
        }
    }

    public static string VickersCalibrationViewObjective {
        get {
            return GetString("VickersCalibrationViewObjective");
        }
    }

    public static string VickersTestDetails_ConvertedResultTextBlock_Text {
        get {
            return GetString("VickersTestDetails_ConvertedResultTextBlock_Text");
        }
    }

    public static string VickersTestDetails_ResultTextBlock_Text {
        get {
            return GetString("VickersTestDetails_ResultTextBlock_Text");
        }
    }

    public static string VickersTestDetails_TestLoadsComboBox_Text {
        get {
            return GetString("VickersTestDetails_TestLoadsComboBox_Text");
        }
    }

    public static string VickersTestDetailsHv {
        get {
            return GetString("VickersTestDetailsHv");
        }
    }

    public static string XactMeasurementCanvas_BottomButton_Content {
        get {
            return GetString("XactMeasurementCanvas_BottomButton_Content");
        }
    }

    public static string XactMeasurementCanvas_LeftButton_Content {
        get {
            return GetString("XactMeasurementCanvas_LeftButton_Content");
        }
    }

    public static string XactMeasurementCanvas_MeasurementLinesButton_ToolTip {
        get {
            return GetString("XactMeasurementCanvas_MeasurementLinesButton_ToolTip");
        }
    }

    public static string XactMeasurementCanvas_ReferenceLinesButton_ToolTip {
        get {
            return GetString("XactMeasurementCanvas_ReferenceLinesButton_ToolTip");
        }
    }

    public static string XactMeasurementCanvas_CenterReferenceLinesButton_ToolTip {
        get {
            return GetString("XactMeasurementCanvas_CenterReferenceLinesButton_ToolTip");
        }
    }

    public static string XactMeasurementCanvas_RightButton_Content {
        get {
            return GetString("XactMeasurementCanvas_RightButton_Content");
        }
    }

    public static string XactMeasurementCanvas_TopButton_Content {
        get {
            return GetString("XactMeasurementCanvas_TopButton_Content");
        }
    }

    public static string XactMeasurementDetails_CalibrationComboBox_Text {
        get {
            return GetString("XactMeasurementDetails_CalibrationComboBox_Text");
        }
    }

    public static string XactMeasurementDetails_ObjectiveComboBox_Text {
        get {
            return GetString("XactMeasurementDetails_ObjectiveComboBox_Text");
        }
    }

    public static string XactMeasurementDetails_D1_Text {
        get {
            return GetString("XactMeasurementDetails_D1_Text");
        }
    }

    public static string XactMeasurementDetails_D2_Text {
        get {
            return GetString("XactMeasurementDetails_D2_Text");
        }
    }

    public static string XactMeasurementDetails_ZoomLevel_Text {
        get {
            return GetString("XactMeasurementDetails_ZoomLevel_Text");
        }
    }

    public static string XactMessageBoxCancel {
        get {
            return GetString("XactMessageBoxCancel");
        }
    }

    public static string XactMessageBoxNo {
        get {
            return GetString("XactMessageBoxNo");
        }
    }

    public static string XactMessageBoxOk {
        get {
            return GetString("XactMessageBoxOk");
        }
    }

    public static string XactMessageBoxYes {
        get {
            return GetString("XactMessageBoxYes");
        }
    }

    public static string XactTestLimitProviderTestLimits {
        get {
            return GetString("XactTestLimitProviderTestLimits");
        }
    }

    public static string XactTestViewAddSample {
        get {
            return GetString("XactTestViewAddSample");
        }
    }

    public static string XactTestViewAverage {
        get {
            return GetString("XactTestViewAverage");
        }
    }

    public static string XactTestViewClient {
        get {
            return GetString("XactTestViewClient");
        }
    }

    public static string XactTestViewSerialNo {
        get {
            return GetString("XactTestViewSerialNo");
        }
    }

    public static string XactTestViewDateTime {
        get {
            return GetString("XactTestViewDateTime");
        }
    }

    public static string XactTestViewNewTest {
        get {
            return GetString("XactTestViewNewTest");
        }
    }

    public static string XactTestViewOperator {
        get {
            return GetString("XactTestViewOperator");
        }
    }

    public static string XactTestViewSampleCount {
        get {
            return GetString("XactTestViewSampleCount");
        }
    }

    public static string XactTestViewSaveTest {
        get {
            return GetString("XactTestViewSaveTest");
        }
    }

    public static string XactTestViewStdDev {
        get {
            return GetString("XactTestViewStdDev");
        }
    }

    public static string XactTestViewTestInfo {
        get {
            return GetString("XactTestViewTestInfo");
        }
    }

    public static string XactTestViewXamlDifferentMethod {
        get {
            return GetString("XactTestViewXamlDifferentMethod");
        }
    }

    public static string XactTestViewXamlOperationCannotBeUndone {
        get {
            return GetString("XactTestViewXamlOperationCannotBeUndone");
        }
    }

    public static string XactTestViewXamlWannaSaveTest {
        get {
            return GetString("XactTestViewXamlWannaSaveTest");
        }
    }

    public static string XactMeasurementStatusBarXamlFrameRate {
        get {
            return GetString("XactMeasurementStatusBarXamlFrameRate");
        }
    }

    public static string XactMeasurementStatusBarReferenceCoordinates {
        get {
            return GetString("XactMeasurementStatusBarReferenceCoordinates");
        }
    }

    public static string DiagViewXamlXactDiagnostics {
        get {
            return GetString("DiagViewXamlXactDiagnostics");
        }
    }

    public static string DiagViewXamlMessageDate {
        get {
            return GetString("DiagViewXamlMessageDate");
        }
    }

    public static string DiagViewXamlLoggerName {
        get {
            return GetString("DiagViewXamlLoggerName");
        }
    }

    public static string DiagViewXamlLogLevel {
        get {
            return GetString("DiagViewXamlLogLevel");
        }
    }

    public static string DiagViewXamlMessage {
        get {
            return GetString("DiagViewXamlMessage");
        }
    }

    public static string ResourcesOnOffButtonOnLabel {
        get {
            return GetString("ResourcesOnOffButtonOnLabel");
        }
    }

    public static string ResourcesOnOffButtonOffLabel {
        get {
            return GetString("ResourcesOnOffButtonOffLabel");
        }
    }

    public static string XactTestViewXamlNewTestToolTip {
        get {
            return GetString("XactTestViewXamlNewTestToolTip");
        }
    }

    public static string XactTestViewXamlTestInfoToolTip {
        get {
            return GetString("XactTestViewXamlTestInfoToolTip");
        }
    }

    public static string XactTestViewXamlAddResultToolTip {
        get {
            return GetString("XactTestViewXamlAddResultToolTip");
        }
    }

    public static string XactTestViewXamlSaveTestToolTip {
        get {
            return GetString("XactTestViewXamlSaveTestToolTip");
        }
    }

    public static string TestRecordListViewXamlApplyFilterToolTip {
        get {
            return GetString("TestRecordListViewXamlApplyFilterToolTip");
        }
    }

    public static string TestRecordListViewXamlClearFilterToolTip {
        get {
            return GetString("TestRecordListViewXamlClearFilterToolTip");
        }
    }

    public static string TestRecordListViewXamlGenerateReportToolTip {
        get {
            return GetString("TestRecordListViewXamlGenerateReportToolTip");
        }
    }

    public static string TestRecordListViewXamlDeleteRecordToolTip {
        get {
            return GetString("TestRecordListViewXamlDeleteRecordToolTip");
        }
    }

    public static string TestRecordListViewXamlSaveReportToolTip {
        get {
            return GetString("TestRecordListViewXamlSaveReportToolTip");
        }
    }

    public static string TestRecordListViewXamlPreviewReportToolTip {
        get {
            return GetString("TestRecordListViewXamlPreviewReportToolTip");
        }
    }

    public static string TestRecordListViewSelectCombinationReportToolTip {
        get {
            return GetString("TestRecordListViewSelectCombinationReportToolTip");
        }
    }

    public static string TestRecordListViewRunCombinationReportToolTip {
        get {
            return GetString("TestRecordListViewRunCombinationReportToolTip");
        }
    }

    public static string TestRecordListViewDeleteSelectedToolTip {
        get {
            return GetString("TestRecordListViewDeleteSelectedToolTip");
        }
    }

    public static string TestRecordListViewSelectUnselectAllToolTip {
        get {
            return GetString("TestRecordListViewSelectUnselectAllToolTip");
        }
    }

    public static string ClientListViewXamlAddClientToolTip {
        get {
            return GetString("ClientListViewXamlAddClientToolTip");
        }
    }

    public static string ClientListViewXamlEditClientToolTip {
        get {
            return GetString("ClientListViewXamlEditClientToolTip");
        }
    }

    public static string ClientListViewXamlDeleteClientToolTip {
        get {
            return GetString("ClientListViewXamlDeleteClientToolTip");
        }
    }

    public static string UserListViewXamlAddUserToolTip {
        get {
            return GetString("UserListViewXamlAddUserToolTip");
        }
    }

    public static string UserListViewXamlEditUserToolTip {
        get {
            return GetString("UserListViewXamlEditUserToolTip");
        }
    }

    public static string UserListViewXamlDeleteUserToolTip {
        get {
            return GetString("UserListViewXamlDeleteUserToolTip");
        }
    }

    public static string UserListViewXamlAutoLoginToolTip {
        get {
            return GetString("UserListViewXamlAutoLoginToolTip");
        }
    }

    public static string CalibrationListViewXamlAddCalibrationToolTip {
        get {
            return GetString("CalibrationListViewXamlAddCalibrationToolTip");
        }
    }

    public static string CalibrationListViewXamlEditCalibrationToolTip {
        get {
            return GetString("CalibrationListViewXamlEditCalibrationToolTip");
        }
    }

    public static string CalibrationListViewXamlDeleteCalibrationToolTip {
        get {
            return GetString("CalibrationListViewXamlDeleteCalibrationToolTip");
        }
    }

    public static string CalibrationListViewXamlExportCalibrationToolTip {
        get {
            return GetString("CalibrationListViewXamlExportCalibrationToolTip");
        }
    }

    public static string MainWindowXamlToastDismiss {
        get {
            return GetString("MainWindowXamlToastDismiss");
        }
    }

    public static string XactTestViewXamlToastAutoAddSample {
        get {
            return GetString("XactTestViewXamlToastAutoAddSample");
        }
    }

    public static string CalibrationViewActiveCalibration {
        get {
            return GetString("CalibrationViewActiveCalibration");
        }
    }

    public static string CalibrationListViewXamlExportAllCalibrationToolTip {
        get {
            return GetString("CalibrationListViewXamlExportAllCalibrationToolTip");
        }
    }

    public static string CalibrationListViewExportFailure {
        get {
            return GetString("CalibrationListViewExportFailure");
        }
    }

    public static string CalibrationListViewImportFailure {
        get {
            return GetString("CalibrationListViewImportFailure");
        }
    }

    public static string XactRegistrationServiceSaveFailure {
        get {
            return GetString("XactRegistrationServiceSaveFailure");
        }
    }

    public static string XactRegistrationServiceLoadFailure {
        get {
            return GetString("XactRegistrationServiceLoadFailure");
        }
    }

    public static string CalibrationListView_LoadFactoryCalibrations_Text {
        get {
            return GetString("CalibrationListView_LoadFactoryCalibrations_Text");
        }
    }

    public static string CalibrationListView_SaveFactoryCalibrations_Text {
        get {
            return GetString("CalibrationListView_SaveFactoryCalibrations_Text");
        }
    }

    public static string CalibrationListViewFactoryCalibrationsLoaded {
        get {
            return GetString("CalibrationListViewFactoryCalibrationsLoaded");
        }
    }

    public static string CalibrationListViewFactoryCalibrationsSaved {
        get {
            return GetString("CalibrationListViewFactoryCalibrationsSaved");
        }
    }

    public static string ToupcamConfigViewLiveResolution {
        get {
            return GetString("ToupcamConfigViewLiveResolution");
        }
    }

    public static string ToupcamConfigViewStillResolution {
        get {
            return GetString("ToupcamConfigViewStillResolution");
        }
    }

    public static string ToupcamConfigViewSaved {
        get {
            return GetString("ToupcamConfigViewSaved");
        }
    }

    public static string ToupcamConfigViewRevertChanges {
        get {
            return GetString("ToupcamConfigViewRevertChanges");
        }
    }
}
