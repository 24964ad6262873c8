using System;
using System.IO;

using FeedWellCommon.DAL;
using FeedWellSqlData;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>
    /// The repository is static and keeps the first database it is given, so the tests run one at
    /// a time on one file, emptied before each test and opened as the app opens it.
    /// </summary>
    public abstract class FeedWellTest : IDisposable
    {
        protected static readonly string DbPath = Path.Combine(AppContext.BaseDirectory, "backend-tests.db3");

        protected FeedWellTest()
        {
            using (var db = new FeedWellSqlDatabase(DbPath))
            {
                db.DropPurchasesCollection();
                db.DropCodesCollection();
                db.DropProductsCollection();
            }

            FeedWellRepository.AppSystemRepo = new FeedWellRepository(new FeedWellSqlDatabase(DbPath));
        }

        public void Dispose()
        {
            FeedWellRepository.AppSystemRepo.Dispose();
        }
    }
}
