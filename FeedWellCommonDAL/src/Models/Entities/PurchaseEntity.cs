/*
 * Represents one purchase of a code, stored as an expiration date and an age in days. The purchase
 * date, expiry share and days left are derived on each read from ExpirationDate, MaxAge and
 * today's date.
 */
using System;

using FeedWellCommon.DAL.Models.Data;

namespace FeedWellCommon.DAL.Models.Entities
{
    public class PurchaseEntity
    {
        public int Id { get; internal set; }
        public CodeEntity Code { get; internal set; }
        public DateTime ExpirationDate { set; get; }
        public bool HasPurchaseDate { set; get; }


        public DateTime PurchaseDate => ExpirationDate.AddDays(-MaxAge);
        public double PctExpired
        {
            get
            {
                var daysLapsed = (DateTime.Now.Date - PurchaseDate).Days;

                // Share of the age span already passed, e.g. MaxAge 10 and a purchase seven days
                // ago gives 0.7; a zero MaxAge counts as 1.0, and the value passes 1 after expiry.
                return (MaxAge > 0) ? (daysLapsed / (double) MaxAge) : 1.0;
            }
        }
        /// <summary>
        /// Negative once the expiration date has passed.
        /// </summary>
        public int DaysTillExpired => (ExpirationDate - DateTime.Now.Date).Days;

        public int MaxAge { set; get; }


        public PurchaseEntity()
        {

        }

        internal PurchaseEntity(IPurchaseData purchaseData, CodeEntity purchaseCodeEntity = null)
        {
            Id = purchaseData.Id;

            // Reuses the passed code; without one the code is read back, loading its product and
            // purchases too.
            if(purchaseCodeEntity != null)
                Code = purchaseCodeEntity;
            else
                FeedWellRepository.UpdatePurchaseCode(this);

            ExpirationDate = purchaseData.Expiration;
            // A positive stored MaxAge marks a known purchase date; the sign is then dropped, so a
            // loaded MaxAge is not negative.
            HasPurchaseDate = (purchaseData.MaxAge > 0);
            MaxAge = Math.Abs(purchaseData.MaxAge);
        }
    }
}
