/*
 * Holds one code with its counters, owning product and purchases. The public constructor gives an
 * empty entity for callers to fill and pass to the repository; the internal one copies a stored
 * row and then loads related data through the repository.
 */
using System.Collections.Generic;

using FeedWellCommon.DAL.Models.Data;

namespace FeedWellCommon.DAL.Models.Entities
{
    public class CodeEntity
    {
        public int Id { get; internal set; }
        public ProductEntity Product { set; get; }
        public string Code { set; get; }
        public int NumFinished { set; get; }
        public int NumExpired { set; get; }
        public double AvgMaxAge { set; get; }
        public double AvgAge { set; get; }
        public IReadOnlyCollection<PurchaseEntity> Purchases { get; internal set; }


        public CodeEntity()
        {
            
        }

        internal CodeEntity(ICodeData codeData, ProductEntity codeProductEntity = null)
        {
            Id = codeData.Id;
            Code = codeData.Code;
            NumFinished = codeData.NumFinished;
            NumExpired = codeData.NumExpired;
            AvgMaxAge = codeData.AvgMaxAge;
            AvgAge = codeData.AvgAge;

            // A passed product is reused; otherwise the product is read back, which also loads
            // that product's codes.
            if(codeProductEntity != null)
                Product = codeProductEntity;
            else
                FeedWellRepository.UpdateCodeProduct(this);
            
            // Purchases are reloaded in both cases, each one pointing back at this entity.
            FeedWellRepository.UpdateCodePurchases(this);
        }
    }
}
