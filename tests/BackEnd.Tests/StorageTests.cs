/*
 * Tests FeedWellSqlDatabase directly: it writes products, codes and purchases, reads them back by
 * id and parent, and removes purchases. Purchases go through FeedWellRepository, and the raw rows
 * show how they are stored.
 */
using System;
using System.Linq;

using FeedWellCommon.DAL;
using FeedWellCommon.DAL.Models.Entities;
using FeedWellSqlData;
using Xunit;

namespace BackEnd.Tests
{
    public class StorageTests : FeedWellTest
    {
        [Fact]
        public void RowsAreWrittenReadBackAndRemoved()
        {
            using (var db = new FeedWellSqlDatabase(DbPath))
            {
                // The database may hold other collections; only these three are required.
                Assert.Subset(db.GetCollectionNames().ToHashSet(), new[] { "products", "codes", "purchases" }.ToHashSet());

                // Created entities take the ids of their rows, so their children point at them.
                var milk = new ProductEntity { Name = "Milk" };
                var eggs = new ProductEntity { Name = "Eggs" };
                db.CreateProduct(milk);
                db.CreateProduct(eggs);
                Assert.Equal("Milk", db.GetProduct(milk.Id).Name);

                var milkCode = new CodeEntity { Code = "111", Product = milk };
                var eggsCode = new CodeEntity { Code = "222", Product = eggs };
                db.CreateCode(milkCode);
                db.CreateCode(eggsCode);
                Assert.Equal("111", db.GetProductCodes(milk.Id).Single().Code);
                Assert.Equal(milk.Id, db.GetCodeProduct(milkCode.Id).Id);

                // The extra ticks add a sub-second part, so the round trip must keep full time
                // precision.
                var expiration = DateTime.Now.Date.AddDays(3).AddTicks(123456789);
                FeedWellRepository.CreateCodePurchase(milkCode, new PurchaseEntity { ExpirationDate = expiration, MaxAge = 4, HasPurchaseDate = false });
                FeedWellRepository.CreateCodePurchase(eggsCode, new PurchaseEntity { ExpirationDate = expiration, MaxAge = 4, HasPurchaseDate = true });
                var purchase = db.GetCodePurchases(milkCode.Id).Single();
                Assert.Equal(expiration, purchase.Expiration);
                // With HasPurchaseDate false the stored MaxAge is negated; 4 becomes -4, while the
                // eggs purchase keeps 4.
                Assert.Equal(-4, purchase.MaxAge);
                Assert.Equal(4, db.GetCodePurchases(eggsCode.Id).Single().MaxAge);
                Assert.Equal("111", db.GetPurchaseCode(purchase.Id).Code);

                db.RemovePurchase(purchase.Id);
                Assert.Empty(db.GetCodePurchases(milkCode.Id));
                // Only the milk purchase was removed; the eggs purchase remains.
                Assert.Single(db.GetPurchases());
            }
        }
    }
}
