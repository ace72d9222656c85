/*
 * Holds one static instance of each data service, created by static initializers; the private
 * constructor prevents instances of the factory itself. The three test load services are built
 * once in the TestLoadServices dictionary, and the per-type properties return those same objects.
 * Static initializers run in declaration order, so any property that reads another must be
 * declared after it. Creating the registration service during this initialization also runs its
 * registry cleanup.
 */
using Xact.MainDB;
using Xact.Models;
using System.Collections.Generic;

namespace Xact.Services
{
	public class ServiceFactory
	{
		public static Dictionary<TestRecordType, ITestLoadService> TestLoadServices { get; } = new()
		{
			{ TestRecordType.BRINELL, new SQLiteTestLoadService(TestRecordType.BRINELL) },
			{ TestRecordType.VICKERS, new SQLiteTestLoadService(TestRecordType.VICKERS) },
			{ TestRecordType.KNOOP, new SQLiteTestLoadService(TestRecordType.KNOOP) }
		};

		/// <summary>
		/// The property name and the ToupTek type it returns do not match; callers use the property
		/// name.
		/// </summary>
		public static IToupTekConfigService MiiCamConfigService { get; } = new SQLiteToupTekConfigService();
		public static ICompanyProfileService CompanyProfileService { get; } = new SQLiteCompanyProfileService();
		public static IUserService UserService { get; } = new SQLiteUserService();
		public static IObjectiveService ObjectiveService { get; } = new SQLiteObjectiveService();
		public static ICalibrationService CalibrationService { get; } = new SQLiteCalibrationService();
		public static IClientService ClientService { get; } = new SQLiteClientService();
		public static IBrinellIndentorService BrinellIndentorService { get; } = new SQLiteBrinellIndentorService();
		/// <summary>
		/// These three initializers index TestLoadServices, so they must stay below it; if moved
		/// above, they would read a dictionary that has not been assigned yet.
		/// </summary>
		public static ITestLoadService BrinellTestLoadService { get; } = TestLoadServices[TestRecordType.BRINELL];
		public static ITestLoadService VickersTestLoadService { get; } = TestLoadServices[TestRecordType.VICKERS];
		public static ITestLoadService KnoopTestLoadService { get; } = TestLoadServices[TestRecordType.KNOOP];
		public static IBrinellTestMethodService BrinellTestMethodService { get; } = new SQLiteBrinellTestMethodService();
		public static ITestRecordService TestRecordService { get; } = new SQLiteTestRecordService();
		public static IDynamicLabelService DynamicLabelService { get; } = new SQLiteDynamicLabelService();
		public static IXactConfigService XactConfigService { get; } = new SQLiteXactConfigService();
		/// <summary>
		/// Constructing this service clears obsolete registry values as soon as the factory's
		/// static fields are initialized.
		/// </summary>
		public static IXactRegistrationService XactRegistrationService { get; } = new JSONXactRegistrationService();

		private ServiceFactory()
		{

		}
	}
}
