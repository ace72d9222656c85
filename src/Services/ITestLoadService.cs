/*
 * Test load store that also exposes one TestRecordType as TestType.
 */
using Xact.Models;

namespace Xact.Services
{
    public interface ITestLoadService : IXactService<TestLoad>
    {
        TestRecordType TestType { get; }
    }
}
