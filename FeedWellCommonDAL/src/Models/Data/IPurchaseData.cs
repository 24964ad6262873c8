using System;

namespace FeedWellCommon.DAL.Models.Data
{
    public interface IPurchaseData : INodeData
    {
        int CodeId { set; get; }
        DateTime Expiration { set; get; }
        /// <summary>
        /// Sign also marks whether the purchase date is known; PurchaseEntity reads a non-positive
        /// value as unknown.
        /// </summary>
        int MaxAge { set; get; } // number of days until expiration.
    }
}
