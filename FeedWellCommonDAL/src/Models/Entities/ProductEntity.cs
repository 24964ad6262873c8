/*
 * Holds one product with its codes and derives purchase-wide figures from them on each read; the
 * internal constructor copies a stored row and loads the codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FeedWellCommon.DAL.Models.Data;

namespace FeedWellCommon.DAL.Models.Entities
{
    public class ProductEntity
    {
        public int Id { get; internal set; }
        public string Name { set; get; }
        public IReadOnlyCollection<CodeEntity> Codes { get; internal set; }

        /// <summary>
        /// Recomputed on every read from all purchases of all codes, ordered by ExpirationDate;
        /// Codes must already be loaded.
        /// </summary>
        public IReadOnlyCollection<PurchaseEntity> Purchases => new List<PurchaseEntity>(Codes.SelectMany(c => c.Purchases)).OrderBy(p => p.ExpirationDate).ToList().AsReadOnly();
        /// <summary>
        /// Highest PctExpired among the purchases, or 0 when there are none.
        /// </summary>
        public double MaxPctExpired => (Purchases.Any() ? Purchases.Max(p => p.PctExpired) : 0);
        /// <summary>
        /// Typed as object so the DateTime.MaxValue fallback sorts products with no purchases after
        /// all others.
        /// </summary>
        public object MinExpirationDate => (Purchases.Any() ? Purchases.Min(p => p.ExpirationDate) as Object : DateTime.MaxValue);


        public ProductEntity()
        {

        }

        internal ProductEntity(IProductData productData)
        {
            Id = productData.Id;
            Name = productData.Name;

            FeedWellRepository.UpdateProductCodes(this);
        }
    }
}
