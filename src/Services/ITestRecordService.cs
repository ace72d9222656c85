/*
 * Test record store with filtering by type, client, date range, test ID and part ID. It also fills
 * caller-supplied collections with part and test IDs and returns the next serial number. Filter
 * returns nothing.
 */
using System;
using System.Collections.ObjectModel;
using Xact.Models;

namespace Xact.Services
{
	public interface ITestRecordService : IXactService<TestRecord>
	{
		void Filter(TestRecordType type = TestRecordType.NONE, Client client = null, DateTime? startDate = null, DateTime? endDate = null, string testId = "", string partId = "");
		void PopulatePartIDs(ObservableCollection<string> partIds, Client client = null);
		void PopulateTestIDs(ObservableCollection<string> testIds, Client client = null, string partId = "");
		int NextSerialNo(Client client = null, string partId = "", string testId = "");
	}

}
