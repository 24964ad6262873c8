/*
 * Maps one row of the purchases table to the purchase data interface. The purchase's code is
 * stored as CodeId, and the expiration and a signed maximum age are kept as columns.
 */
using System;

using FeedWellCommon.DAL.Models.Data;
using FeedWellCommon.DAL.Models.Entities;

using SQLite;

namespace FeedWellSqlData.Models
{
    [Table("purchases")]
    public class PurchaseData : IPurchaseData
    {
        [Column("id"), PrimaryKey, AutoIncrement]
        public Int32 Id { get; set; }

        [Column("codeid")]
        public Int32 CodeId { get; set; }

        [Column("expiration")]
        public DateTime Expiration { get; set; }

        [Column("maxage")]
        public Int32 MaxAge { get; set; }


        internal static PurchaseData ToPurchaseData(PurchaseEntity purchaseEntity)
        {
            return new PurchaseData
            {
                Id = purchaseEntity.Id,
                CodeId = purchaseEntity.Code.Id,
                Expiration = purchaseEntity.ExpirationDate,
                MaxAge = purchaseEntity.MaxAge * 
                        (purchaseEntity.HasPurchaseDate ? 1 : -1)
            };
        }
    }
}
