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
                Assert.Subset(db.GetCollectionNames().ToHashSet(), new[] { "products", "codes", "purchases" }.ToHashSet());

                db.CreateProduct(new ProductEntity { Name = "Milk" });
                db.CreateProduct(new ProductEntity { Name = "Eggs" });
                var milk = FeedWellRepository.GetProduct(db.GetProducts().Single(p => p.Name == "Milk").Id);
                var eggs = FeedWellRepository.GetProduct(db.GetProducts().Single(p => p.Name == "Eggs").Id);
                Assert.Equal("Milk", db.GetProduct(milk.Id).Name);

                db.CreateCode(new CodeEntity { Code = "111", Product = milk });
                db.CreateCode(new CodeEntity { Code = "222", Product = eggs });
                var milkCode = FeedWellRepository.GetCode(db.GetProductCodes(milk.Id).Single().Id);
                var eggsCode = FeedWellRepository.GetCode(db.GetProductCodes(eggs.Id).Single().Id);
                Assert.Equal("111", milkCode.Code);
                Assert.Equal(milk.Id, db.GetCodeProduct(milkCode.Id).Id);

                var expiration = DateTime.Now.Date.AddDays(3).AddTicks(123456789);
                FeedWellRepository.CreateCodePurchase(milkCode, new PurchaseEntity { ExpirationDate = expiration, MaxAge = 4, HasPurchaseDate = false });
                FeedWellRepository.CreateCodePurchase(eggsCode, new PurchaseEntity { ExpirationDate = expiration, MaxAge = 4, HasPurchaseDate = true });
                var purchase = db.GetCodePurchases(milkCode.Id).Single();
                Assert.Equal(expiration, purchase.Expiration);
                Assert.Equal(-4, purchase.MaxAge);
                Assert.Equal(4, db.GetCodePurchases(eggsCode.Id).Single().MaxAge);
                Assert.Equal("111", db.GetPurchaseCode(purchase.Id).Code);

                db.RemovePurchase(purchase.Id);
                Assert.Empty(db.GetCodePurchases(milkCode.Id));
                Assert.Single(db.GetPurchases());
            }
        }
    }
}
