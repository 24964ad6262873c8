/*
 * Tests FeedWellRepository: the order in which it returns products, the links it builds between
 * products, codes and purchases, its rejection of invalid entities, and cascading removal. The
 * helpers create an entity and then fetch the stored instance, so later calls work on what the
 * repository holds.
 */
using System;
using System.Linq;

using FeedWellCommon.DAL;
using FeedWellCommon.DAL.Models.Entities;
using FeedWellSqlData;
using Xunit;

namespace BackEnd.Tests
{
    public class RepositoryTests : FeedWellTest
    {
        private static readonly DateTime Today = DateTime.Now.Date;

        /// <summary>
        /// Looks the product up again by name so the returned instance carries its stored id. This
        /// throws if the name is not unique.
        /// </summary>
        private static ProductEntity AddProduct(string name)
        {
            FeedWellRepository.CreateProduct(new ProductEntity { Name = name });
            return FeedWellRepository.Products.Single(p => p.Name == name);
        }

        private static CodeEntity AddCode(ProductEntity product, string code)
        {
            FeedWellRepository.CreateProductCode(product, new CodeEntity { Code = code });
            // The new code is expected to appear in the passed product's Codes list.
            return product.Codes.Single(c => c.Code == code);
        }

        private static void AddPurchase(CodeEntity code, int daysLeft)
        {
            // MaxAge equals daysLeft, so each purchase is dated today and is valid.
            FeedWellRepository.CreateCodePurchase(code, new PurchaseEntity { ExpirationDate = Today.AddDays(daysLeft), MaxAge = daysLeft, HasPurchaseDate = true });
        }

        [Fact]
        public void ProductsLoadTheirGraphSoonestExpiryFirst()
        {
            // Soonest expiries are Milk 2, Eggs 5 and Bread none, so Bread, with no purchases,
            // sorts last.
            AddProduct("Bread");
            AddPurchase(AddCode(AddProduct("Eggs"), "222"), 5);
            var milk = AddProduct("Milk");
            AddPurchase(AddCode(milk, "111"), 10);
            AddPurchase(AddCode(milk, "112"), 2);

            Assert.Equal(new[] { "Milk", "Eggs", "Bread" }, FeedWellRepository.Products.Select(p => p.Name));
            milk = FeedWellRepository.Products.First();
            Assert.Equal(2, milk.Codes.Count);
            Assert.All(milk.Codes, c => Assert.Same(milk, c.Product));
            // Back references point to the same loaded instances, not to copies.
            Assert.All(milk.Codes, c => Assert.All(c.Purchases, p => Assert.Same(c, p.Code)));
            // Product purchases span all its codes and are sorted by days left.
            Assert.Equal(new[] { 2, 10 }, milk.Purchases.Select(p => p.DaysTillExpired));
        }

        [Fact]
        public void InvalidEntitiesAreRefused()
        {
            var milk = AddProduct("Milk");
            var code = AddCode(milk, "111");

            Assert.Equal("Name cannot be empty", Assert.Throws<InvalidOperationException>(() => FeedWellRepository.CreateProduct(new ProductEntity { Name = "" })).Message);
            Assert.Equal("Code cannot be empty", Assert.Throws<InvalidOperationException>(() => FeedWellRepository.CreateProductCode(milk, new CodeEntity { Code = "" })).Message);
            // Expiring in 10 days with MaxAge 5 puts the purchase date 5 days ahead.
            // HasPurchaseDate is false here, and the date is still checked.
            Assert.Equal("Purchase date cannot be in the future", Assert.Throws<InvalidOperationException>(() =>
                FeedWellRepository.CreateCodePurchase(code, new PurchaseEntity { ExpirationDate = Today.AddDays(10), MaxAge = 5 })).Message);
            // A negative MaxAge places the purchase date (-1) after the expiration (-2).
            Assert.Equal("Expiration date must be after purchase date", Assert.Throws<InvalidOperationException>(() =>
                FeedWellRepository.CreateCodePurchase(code, new PurchaseEntity { ExpirationDate = Today.AddDays(-2), MaxAge = -1 })).Message);
            Assert.Empty(FeedWellRepository.Products.Single().Purchases);
        }

        [Fact]
        public void RemoveProductRemovesItsCodesAndPurchases()
        {
            var milk = AddProduct("Milk");
            AddPurchase(AddCode(milk, "111"), 3);
            AddPurchase(AddCode(AddProduct("Eggs"), "222"), 4);

            FeedWellRepository.RemoveProduct(milk);

            Assert.Equal("Eggs", FeedWellRepository.Products.Single().Name);
            // The database is read directly, so leftover codes or purchases that the repository
            // view might hide still show.
            using (var db = new FeedWellSqlDatabase(DbPath))
            {
                Assert.Equal("222", db.GetCodes().Single().Code);
                Assert.Single(db.GetPurchases());
            }
        }
    }
}
