/*
 * Storage contract the repository works against, split into products, codes and purchases. Each
 * part can create and drop its collection, add a row from an entity, list all rows, fetch one by
 * id, update from an entity and remove by id. Reads return the data interfaces that the entity
 * constructors copy from. The parent and child lookups let entities load related rows, and the
 * instance is disposed when the repository's last count is released.
 */
using System;
using System.Collections.Generic;

using FeedWellCommon.DAL.Models.Data;
using FeedWellCommon.DAL.Models.Entities;

namespace FeedWellCommon.DAL
{
    public interface IFeedWellDatabase : IDisposable
    {
        #region Database

        // Wide-Reaching Methods
        IReadOnlyCollection<string> GetCollectionNames();

        #endregion

        #region Products

        // CRUD Methods
        void CreateProductsCollection();
        void DropProductsCollection();
        void CreateProduct(ProductEntity productEntity);
        IReadOnlyCollection<IProductData> GetProducts();
        IProductData GetProduct(int productId);
        /// <summary>
        /// Gives the product a code belongs to; used when a CodeEntity is built without its
        /// product.
        /// </summary>
        IProductData GetCodeProduct(int codeId);
        void UpdateProduct(ProductEntity productEntity);
        void RemoveProduct(int productId);

        #endregion

        #region Codes

        // CRUD Methods
        void CreateCodesCollection();
        void DropCodesCollection();
        void CreateCode(CodeEntity codeEntity);
        IReadOnlyCollection<ICodeData> GetCodes();
        ICodeData GetCode(int codeId);
        /// <summary>
        /// May return null; the repository turns that into an empty Codes list.
        /// </summary>
        IEnumerable<ICodeData> GetProductCodes(int productId);
        ICodeData GetPurchaseCode(int purchaseId);
        void UpdateCode(CodeEntity codeEntity);
        void RemoveCode(int codeId);

        #endregion

        #region Purchases

        // CRUD Methods
        void CreatePurchasesCollection();
        void DropPurchasesCollection();
        void CreatePurchase(PurchaseEntity purchaseEntity);
        IReadOnlyCollection<IPurchaseData> GetPurchases();
        IPurchaseData GetPurchase(int purchaseId);
        IEnumerable<IPurchaseData> GetCodePurchases(int codeId);
        void UpdatePurchase(PurchaseEntity purchaseEntity);
        void RemovePurchase(int purchaseId);

        #endregion
    }
}
