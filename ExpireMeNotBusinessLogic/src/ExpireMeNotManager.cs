/*
 * Business layer over the static FeedWellRepository for products, their codes and purchases. Most
 * calls pass straight through. AddProductPurchase finds or creates the product by name, then the
 * code under it, before recording the purchase. FinishPurchase checks the finish date, folds the
 * purchase into its code's running statistics and removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeedWellCommon.DAL;
using FeedWellCommon.DAL.Models.Entities;

namespace ExpireMeNotBusinessLogic
{
    public class ExpireMeNotManager
    {
        #region Public methods

        public IReadOnlyCollection<ProductEntity> Products => FeedWellRepository.Products;

        public ProductEntity GetProduct(int productId)
        {
            return FeedWellRepository.GetProduct(productId);
        }

        public void UpdateProduct(ProductEntity productEntity)
        {
            // Rejects a name already used by another product; keeping the current name is allowed.
            if (Products.Any(p => p.Name == productEntity.Name && p.Id != productEntity.Id))
            {
                throw new InvalidOperationException("Product name already exists");
            }

            FeedWellRepository.UpdateProduct(productEntity);
        }

        public void DeleteProduct(ProductEntity productEntity)
        {
            FeedWellRepository.RemoveProduct(productEntity);
        }

        public PurchaseEntity GetPurchase(int purchaseId)
        {
            return FeedWellRepository.GetPurchase(purchaseId);
        }

        public void AddProductPurchase(string name, string code, DateTime expiration, bool purchasedToday)
        {
            // Names are compared with case-sensitive equality, and SingleOrDefault throws if two
            // products already share the name.
            Func<ProductEntity, bool> hasName = p => p.Name == name;
            var product = Products.SingleOrDefault(hasName);
            if (product == null)
            {
                FeedWellRepository.CreateProduct(new ProductEntity {Name = name});
                // Queries again after creating to get the stored entity. Single throws if the new
                // product is not in Products.
                product = Products.Single(hasName);
            }

            Func<CodeEntity, bool> hasCode = c => c.Code == code;
            var myCode = product.Codes.SingleOrDefault(hasCode);
            if (myCode == null)
            {
                FeedWellRepository.CreateProductCode(product, new CodeEntity {Code = code});
                myCode = product.Codes.Single(hasCode);
            }

            // MaxAge is the whole days from today to the expiration, so expiring in ten days gives
            // 10 and a past date gives a negative value.
            FeedWellRepository.CreateCodePurchase(myCode, new PurchaseEntity
            {
                ExpirationDate = expiration,
                HasPurchaseDate = purchasedToday,
                MaxAge = (expiration - DateTime.Now.Date).Days
            });
        }

        public void UpdatePurchase(PurchaseEntity purchaseEntity)
        {
            FeedWellRepository.UpdatePurchase(purchaseEntity);
        }

        public void FinishPurchase(PurchaseEntity purchaseEntity, DateTime finishDate)
        {
            if (finishDate > DateTime.Now.Date)
            {
                throw new InvalidOperationException("Finish date cannot be in the future");
            }

            // Whole days the purchase lasted, so finishing on the purchase day gives 0.
            var days = (finishDate - purchaseEntity.PurchaseDate).Days;
            if (days < 0)
            {
                throw new InvalidOperationException("Finish date must be after purchase date");
            }

            // Only purchases flagged with a purchase date feed the code statistics.
            if (purchaseEntity.HasPurchaseDate)
            {
                var code = purchaseEntity.Code;
                // The count before the increment weights the old averages. For example, AvgAge 4
                // over 2 finished plus days 7 gives (4*2+7)/3 = 5.
                var numFinished = code.NumFinished;
                code.NumFinished++;
                if (days > purchaseEntity.MaxAge)
                {
                    code.NumExpired++;
                }

                code.AvgMaxAge = (code.AvgMaxAge * numFinished + purchaseEntity.MaxAge) / code.NumFinished;
                code.AvgAge = (code.AvgAge * numFinished + days) / code.NumFinished;
                FeedWellRepository.UpdateCode(code);
            }

            // Removed whether or not statistics were updated.
            FeedWellRepository.RemovePurchase(purchaseEntity);
        }

        public void DeletePurchase(PurchaseEntity purchaseEntity)
        {
            // Removes without the date checks or statistics of FinishPurchase.
            FeedWellRepository.RemovePurchase(purchaseEntity);
        }

        #endregion
    }
}
