/*
 * Implements the program's database interface on one SQLite-net connection with three tables:
 * products, codes and purchases. Codes point to products by ProductId, and purchases point to
 * codes by CodeId. Each table has create and drop calls, which must run before and after the row
 * calls; an insert that writes the generated id back to the entity; a whole-table read; a by-id
 * read; update; and delete. Cross lookups chain two by-id reads or filter a whole table. Dispose
 * closes the shared connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FeedWellCommon.DAL;
using FeedWellCommon.DAL.Models;
using FeedWellCommon.DAL.Models.Entities;
using FeedWellCommon.DAL.Models.Data;

using FeedWellSqlData.Models;
using SQLite;

namespace FeedWellSqlData
{
    public class FeedWellSqlDatabase : IFeedWellDatabase, IDisposable
    {
        SQLiteConnection conn;

        public FeedWellSqlDatabase(String dbPath)
        {
            // The true argument is SQLite-net's storeDateTimeAsTicks flag, so DateTime columns
            // such as a purchase's expiration are stored as tick counts.
            conn = new SQLiteConnection(dbPath, true);
        }


        //metadatabase
        public IReadOnlyCollection<String> GetCollectionNames()
        {
            // The alias "Data" must match the property name in StringData, because ExecuteQuery
            // maps result columns to properties by name.
            const String commandText = "SELECT name AS Data FROM sqlite_master WHERE type='table'";
            // The result lists every table in the file, including tables this class does not
            // create.
            return conn.CreateCommand(commandText).ExecuteQuery<StringData>().Select(s => s.Data).ToList();
        }


        /// <summary>
        /// Holds one text column so that a raw query can be read through ExecuteQuery, which needs
        /// a class to map into.
        /// </summary>
        private class StringData
        {
            public String Data { get; set; }
        }



        //products

        public void CreateProductsCollection()
        {
            conn.CreateTable<ProductData>();
        }

        public void DropProductsCollection()
        {
            conn.DropTable<ProductData>();
        }

        public void CreateProduct(ProductEntity productEntity)
        {
            // Id is copied from the entity, but the column is AutoIncrement, so SQLite-net assigns
            // the id on insert; it is handed back to the entity.
            ProductData productData = ProductData.ToProductData(productEntity);
            conn.Insert(productData);
            productEntity.Id = productData.Id;
        }

        public IReadOnlyCollection<IProductData> GetProducts()
        {
            IReadOnlyCollection<IProductData> productDatas = null;
            // Table returns a lazy query, so nothing is read here; each later Count or enumeration
            // of the wrapper runs a new query.
            TableQuery<ProductData> productDatasTable = conn.Table<ProductData>();
            if (productDatasTable != null)
            {
                productDatas = new ReadOnlyCollectionTable<ProductData>(productDatasTable);
            }
            return productDatas;
        }

        public IProductData GetProduct(Int32 productId)
        {
            // SQLite-net's Get throws rather than returning null when no row has that key.
            return conn.Get<ProductData>(productId);
        }

        public IProductData GetCodeProduct(Int32 codeId)
        {
            // Two reads in sequence: if either the code or the product it names is missing, the
            // call throws.
            Int32 productId = GetCode(codeId).ProductId;
            return GetProduct(productId);
        }

        public void UpdateProduct(ProductEntity productEntity)
        {
            // Update matches the row by the entity's Id, so a new entity must go through
            // CreateProduct first to have a real key.
            conn.Update(ProductData.ToProductData(productEntity));
        }

        public void RemoveProduct(Int32 productId)
        {
            // Only the products row is deleted; codes rows that still hold this product id are
            // left as they are.
            conn.Delete<ProductData>(productId);
        }



        //codes

        public void CreateCodesCollection()
        {
            conn.CreateTable<CodeData>();
        }

        public void DropCodesCollection()
        {
            conn.DropTable<CodeData>();
        }

        public void CreateCode(CodeEntity codeEntity)
        {
            CodeData codeData = CodeData.ToCodeData(codeEntity);
            conn.Insert(codeData);
            codeEntity.Id = codeData.Id;
        }

        public IReadOnlyCollection<ICodeData> GetCodes()
        {
            IReadOnlyCollection<ICodeData> codeDatas = null;
            TableQuery<CodeData> codeDatasTable = conn.Table<CodeData>();
            if (codeDatasTable != null)
            {
                codeDatas = new ReadOnlyCollectionTable<CodeData>(codeDatasTable);
            }
            return codeDatas;
        }

        public ICodeData GetCode(Int32 codeId)
        {
            return conn.Get<CodeData>(codeId);
        }

        public IEnumerable<ICodeData> GetProductCodes(Int32 productId)
        {
            IEnumerable<ICodeData> codeDatas = null;
            IReadOnlyCollection<ICodeData> codeDatasTable = GetCodes();
            if (codeDatasTable != null)
            {
                // This is LINQ to Objects on the wrapper, not a SQL WHERE: every enumeration reads
                // the whole codes table and filters in memory. It yields an empty sequence when no
                // code matches.
                codeDatas = codeDatasTable.Where(codeData => codeData.ProductId == productId);
            }
            return codeDatas;
        }

        public ICodeData GetPurchaseCode(Int32 purchaseId)
        {
            // Fails like GetCodeProduct if the purchase or its code row is missing.
            Int32 codeId = GetPurchase(purchaseId).CodeId;
            return GetCode(codeId);
        }

        public void UpdateCode(CodeEntity codeEntity)
        {
            conn.Update(CodeData.ToCodeData(codeEntity));
        }

        public void RemoveCode(Int32 codeId)
        {
            conn.Delete<CodeData>(codeId);
        }



        //purchases

        public void CreatePurchasesCollection()
        {
            conn.CreateTable<PurchaseData>();
        }

        public void DropPurchasesCollection()
        {
            conn.DropTable<PurchaseData>();
        }

        public void CreatePurchase(PurchaseEntity purchaseEntity)
        {
            PurchaseData purchaseData = PurchaseData.ToPurchaseData(purchaseEntity);
            conn.Insert(purchaseData);
            purchaseEntity.Id = purchaseData.Id;
        }

        public IReadOnlyCollection<IPurchaseData> GetPurchases()
        {
            IReadOnlyCollection<IPurchaseData> purchaseDatas = null;
            TableQuery<PurchaseData> purchaseDatasTable = conn.Table<PurchaseData>();
            if (purchaseDatasTable != null)
            {
                purchaseDatas = new ReadOnlyCollectionTable<PurchaseData>(purchaseDatasTable);
            }
            return purchaseDatas;
        }

        public IPurchaseData GetPurchase(Int32 purchaseId)
        {
            return conn.Get<PurchaseData>(purchaseId);
        }

        public IEnumerable<IPurchaseData> GetCodePurchases(Int32 codeId)
        {
            IEnumerable<IPurchaseData> purchaseDatas = null;
            IReadOnlyCollection<IPurchaseData> purchaseDatasTable = GetPurchases();
            if (purchaseDatasTable != null)
            {
                // Same as GetProductCodes: the whole purchases table is read and filtered lazily
                // on each enumeration.
                purchaseDatas = purchaseDatasTable.Where(purchaseData => purchaseData.CodeId == codeId);
            }
            return purchaseDatas;
        }

        public void UpdatePurchase(PurchaseEntity purchaseEntity)
        {
            conn.Update(PurchaseData.ToPurchaseData(purchaseEntity));
        }

        public void RemovePurchase(Int32 purchaseId)
        {
            conn.Delete<PurchaseData>(purchaseId);
        }

        public void Dispose()
        {
            // Collections returned earlier hold queries bound to this connection, so they cannot
            // be enumerated after disposal.
            conn.Dispose();
        }
    }
}
