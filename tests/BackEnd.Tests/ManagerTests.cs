/*
 * Tests ExpireMeNotManager: how purchases create products and codes, how product renames are
 * checked, how finishing a purchase feeds its code's running figures, and how a purchase is
 * deleted. Each test builds data with AddProductPurchase or the repository, then reads it back
 * through manager.Products, GetProduct or GetPurchase. Purchase dates work out as expiration minus
 * MaxAge, so every date is set relative to Today.
 */
using System;
using System.Linq;

using ExpireMeNotBusinessLogic;
using FeedWellCommon.DAL;
using FeedWellCommon.DAL.Models.Entities;
using Xunit;

namespace BackEnd.Tests
{
    public class ManagerTests : FeedWellTest
    {
        /// <summary>
        /// Date part only, so AddDays offsets are whole days and compare exactly with stored
        /// purchase dates.
        /// </summary>
        private static readonly DateTime Today = DateTime.Now.Date;

        private readonly ExpireMeNotManager manager = new ExpireMeNotManager();

        /// <summary>
        /// Searches the codes of every product, so it throws unless exactly one code has this
        /// value. Tests call it again after each change so they read current figures.
        /// </summary>
        private CodeEntity Code(string code) => manager.Products.SelectMany(p => p.Codes).Single(c => c.Code == code);

        [Fact]
        public void AddProductPurchaseMakesProductsAndCodesOnlyWhenNew()
        {
            // MaxAge comes out as the days from today to expiration: +7 gives 7, +3 gives 3.
            manager.AddProductPurchase("Milk", "111", Today.AddDays(7), true);
            // A repeated name and code adds a second purchase to the existing code instead of a
            // new product or code.
            manager.AddProductPurchase("Milk", "111", Today.AddDays(3), false);
            manager.AddProductPurchase("Milk", "222", Today.AddDays(5), true);
            manager.AddProductPurchase("Eggs", "333", Today.AddDays(4), true);

            // Milk comes first because its soonest expiry (+3) beats Eggs (+4).
            Assert.Equal(new[] { "Milk", "Eggs" }, manager.Products.Select(p => p.Name));
            var milk = manager.Products.First();
            Assert.Equal(new[] { "111", "222" }, milk.Codes.Select(c => c.Code));
            var purchases = Code("111").Purchases.OrderBy(p => p.MaxAge).ToList();
            Assert.Equal(new[] { 3, 7 }, purchases.Select(p => p.MaxAge));
            Assert.Equal(new[] { false, true }, purchases.Select(p => p.HasPurchaseDate));
            // A purchase date is still set even when HasPurchaseDate is false.
            Assert.All(purchases, p => Assert.Equal(Today, p.PurchaseDate));
        }

        [Fact]
        public void UpdateProductRefusesAUsedName()
        {
            manager.AddProductPurchase("Milk", "111", Today.AddDays(7), true);
            manager.AddProductPurchase("Eggs", "222", Today.AddDays(7), true);
            var eggs = manager.GetProduct(manager.Products.Single(p => p.Name == "Eggs").Id);

            eggs.Name = "Milk";
            // Keeping its own name passes; only another product's name is refused.
            Assert.Equal("Product name already exists", Assert.Throws<InvalidOperationException>(() => manager.UpdateProduct(eggs)).Message);
            eggs.Name = "Eggs";
            manager.UpdateProduct(eggs);
            eggs.Name = "Farm eggs";
            manager.UpdateProduct(eggs);

            Assert.Equal(new[] { "Farm eggs", "Milk" }, manager.Products.Select(p => p.Name).OrderBy(n => n));
        }

        [Fact]
        public void FinishPurchaseUpdatesTheCodeFigures()
        {
            // Ordered by expiration, the purchases are ids[0] (-2, MaxAge 3), ids[1] (+1, no
            // purchase date) and ids[2] (+7, MaxAge 7).
            manager.AddProductPurchase("Milk", "111", Today.AddDays(7), true);
            manager.AddProductPurchase("Milk", "111", Today.AddDays(1), false);
            // Bought five days ago with a shelf life of three: finished today it is past it.
            FeedWellRepository.CreateCodePurchase(Code("111"), new PurchaseEntity { ExpirationDate = Today.AddDays(-2), MaxAge = 3, HasPurchaseDate = true });
            var ids = Code("111").Purchases.OrderBy(p => p.ExpirationDate).Select(p => p.Id).ToList();

            // ids[2] was bought today, so tomorrow is in the future and yesterday is before its
            // purchase date.
            Assert.Equal("Finish date cannot be in the future", Assert.Throws<InvalidOperationException>(() => manager.FinishPurchase(manager.GetPurchase(ids[2]), Today.AddDays(1))).Message);
            Assert.Equal("Finish date must be after purchase date", Assert.Throws<InvalidOperationException>(() => manager.FinishPurchase(manager.GetPurchase(ids[2]), Today.AddDays(-1))).Message);

            manager.FinishPurchase(manager.GetPurchase(ids[2]), Today);
            manager.FinishPurchase(manager.GetPurchase(ids[0]), Today);
            var code = Code("111");
            // Finished today: ids[2] aged 0 of 7 days and ids[0] aged 5 of 3, which counts as
            // expired. Averages: (7+3)/2 = 5 and (0+5)/2 = 2.5.
            Assert.Equal(2, code.NumFinished);
            Assert.Equal(1, code.NumExpired);
            Assert.Equal(5, code.AvgMaxAge);
            Assert.Equal(2.5, code.AvgAge);

            manager.FinishPurchase(manager.GetPurchase(ids[1]), Today);
            code = Code("111");
            // The purchase without a purchase date leaves the code but changes no count or
            // average.
            Assert.Equal(2, code.NumFinished);
            Assert.Equal(2.5, code.AvgAge);
            Assert.Empty(code.Purchases);
        }

        [Fact]
        public void DeletePurchaseRemovesIt()
        {
            manager.AddProductPurchase("Milk", "111", Today.AddDays(7), true);

            manager.DeletePurchase(manager.GetPurchase(Code("111").Purchases.Single().Id));

            // Product.Purchases gathers the purchases of the product's codes, so it is empty once
            // the only purchase is gone.
            Assert.Empty(manager.Products.Single().Purchases);
        }
    }
}
