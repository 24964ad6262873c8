/*
 * Keeps one shared database handle and a static Products list ordered by expiration, and sends
 * every create, read, update and remove of products, codes and purchases through static methods.
 * Constructing a repository registers a database, creates any missing collections and loads
 * Products; later instances reuse the first database registered. Public data methods lock
 * repoRwLock while they validate, write and then reload the affected entity lists. The internal
 * Update* helpers are also called from the entity constructors, so building one entity pulls its
 * related entities from the database. Dispose releases one count and disposes the database when
 * the count reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

using FeedWellCommon.DAL.Models.Data;
using FeedWellCommon.DAL.Models.Entities;

namespace FeedWellCommon.DAL
{
    public class FeedWellRepository : IDisposable
    {
        /// <summary>
        /// Used with the C# lock statement, so it acts as one static monitor that serialises every
        /// locking repository method across all instances.
        /// </summary>
        private static ReaderWriterLockSlim repoRwLock = new ReaderWriterLockSlim();

        /// <summary>
        /// dbLock guards numDbs, which counts assignments to AppSystemDb; db keeps only the first
        /// value assigned.
        /// </summary>
        private static object dbLock = new object();
        private static int numDbs = 0;
        private static IFeedWellDatabase db = null;

        /// <summary>
        /// repoLock guards numRepos, which counts assignments to AppSystemRepo; repo keeps only the
        /// first value assigned.
        /// </summary>
        private static object repoLock = new object();
        private static int numRepos = 0;
        private static FeedWellRepository repo = null;

        private static IFeedWellDatabase AppSystemDb
        {
            get => db;
            // Each assignment adds one count, but only the first one (count 1) stores the value;
            // e.g. repositories built with databases A and then B both use A.
            set
            {
                lock(dbLock)
                {
                    ++numDbs;

                    if(numDbs == 1)
                        db = value;
                }
            }
        }

        public static FeedWellRepository AppSystemRepo
        {
            get => repo;
            // Counts assignments the same way as AppSystemDb: the first value is kept, and each
            // later assignment only raises numRepos, which Dispose lowers again.
            set
            {
                lock(repoLock)
                {
                    ++numRepos;

                    if(numRepos == 1)
                        repo = value;
                }
            }
        }

        /// <summary>
        /// Rebuilt from the database by UpdateProducts after product and purchase changes and
        /// ordered by MinExpirationDate, so products without purchases (DateTime.MaxValue) come
        /// last.
        /// </summary>
        public static ReadOnlyCollection<ProductEntity> Products { get; private set; }


        public FeedWellRepository(IFeedWellDatabase feedWellDatabase)
        {
            // Registers the database before any other call, since everything after this goes
            // through AppSystemDb, which may be an earlier repository's database rather than
            // feedWellDatabase.
            AppSystemDb = feedWellDatabase;

            // Creates only the collections whose names are missing, so constructing against an
            // existing store keeps its data.
            var collectionNames = AppSystemDb.GetCollectionNames();
            if(!collectionNames.Contains(Constants.ProductsCollectionName))
                AppSystemDb.CreateProductsCollection();
            if(!collectionNames.Contains(Constants.CodesCollectionName))
                AppSystemDb.CreateCodesCollection();
            if(!collectionNames.Contains(Constants.PurchasesCollectionName))
                AppSystemDb.CreatePurchasesCollection();

            // Loads the whole product graph, because each ProductEntity constructor loads its
            // codes and each code loads its purchases.
            UpdateProducts();
        }

        public static void CreateProduct(ProductEntity productEntity)
        {
            lock(repoRwLock)
            {
                // Validation runs before the write, so an empty Name throws
                // InvalidOperationException and nothing reaches the database.
                Validate(productEntity);

                AppSystemDb.CreateProduct(productEntity);
                UpdateProducts();
            }
        }

        public static ProductEntity GetProduct(int productId)
        {
            // Builds a fresh entity on each call, which also reads its codes and purchases; the
            // result is a separate object from the one held in Products.
            lock(repoRwLock)
                return new ProductEntity(AppSystemDb.GetProduct(productId));
        }

        public static void UpdateProduct(ProductEntity productEntity)
        {
            lock(repoRwLock)
            {
                Validate(productEntity);

                AppSystemDb.UpdateProduct(productEntity);
                UpdateProducts();
            }
        }

        public static void RemoveProduct(ProductEntity productEntity)
        {
            RemoveProduct(productEntity.Id);
        }

        public static void RemoveProduct(int productId)
        {
            lock(repoRwLock)
            {
                // Must remove this products codes before removing product.
                var prodCodes = AppSystemDb.GetProductCodes(productId);
                foreach(var codeData in prodCodes)
                {
                    // The lock is already held here; RemoveCodeUnlocked deletes the code's
                    // purchases and then the code without locking again.
                    RemoveCodeUnlocked(codeData.Id);
                }

                AppSystemDb.RemoveProduct(productId);
                UpdateProducts();
            }
        }

        public static void CreateProductCode(ProductEntity productEntity, CodeEntity codeEntity)
        {
            lock(repoRwLock)
            {
                // Attached before validation, because Validate(CodeEntity) also checks the
                // product's Name.
                codeEntity.Product = productEntity;

                Validate(codeEntity);

                AppSystemDb.CreateCode(codeEntity);
                // Replaces productEntity.Codes with new CodeEntity instances read back from the
                // database; Products is not rebuilt by code operations.
                UpdateProductCodes(productEntity);
            }
        }

        public static CodeEntity GetCode(int codeId)
        {
            // Built without a parent, so the code loads its own ProductEntity, whose Codes list
            // holds a separate instance for the same code.
            lock(repoRwLock)
                return new CodeEntity(AppSystemDb.GetCode(codeId));
        }

        public static void UpdateCode(CodeEntity codeEntity)
        {
            lock(repoRwLock)
            {
                // codeEntity.Product must be set, since validation goes on to read its Name.
                Validate(codeEntity);

                AppSystemDb.UpdateCode(codeEntity);
                // Both the product's code list and this code's purchase list are reloaded, so each
                // view reflects the write.
                UpdateProductCodes(codeEntity.Product);
                UpdateCodePurchases(codeEntity);
            }
        }

        public static void RemoveCode(CodeEntity codeEntity)
        {
            lock(repoRwLock)
            {
                // The product is captured before removal so its Codes can be refreshed once the
                // code row is gone.
                var productEntity = codeEntity.Product;

                RemoveCodeUnlocked(codeEntity.Id);
                UpdateProductCodes(productEntity);
            }
        }

        public static void RemoveCode(int codeId)
        {
            // Loads the code and its product before the lock is taken, then hands the entity to
            // the other overload.
            RemoveCode(new CodeEntity(AppSystemDb.GetCode(codeId)));
        }

        public static void CreateCodePurchase(CodeEntity codeEntity, PurchaseEntity purchaseEntity)
        {
            lock(repoRwLock)
            {
                // Linked before validation because Validate(PurchaseEntity) follows Code down to
                // its product.
                purchaseEntity.Code = codeEntity;

                Validate(purchaseEntity);

                AppSystemDb.CreatePurchase(purchaseEntity);
                UpdateCodePurchases(codeEntity);
            }

            // Products is rebuilt because its order and MinExpirationDate depend on purchase
            // expiration dates.
            UpdateProducts();
        }

        public static PurchaseEntity GetPurchase(int purchaseId)
        {
            lock(repoRwLock)
                return new PurchaseEntity(AppSystemDb.GetPurchase(purchaseId));
        }

        public static void UpdatePurchase(PurchaseEntity purchaseEntity)
        {
            lock(repoRwLock)
            {
                Validate(purchaseEntity);
                
                AppSystemDb.UpdatePurchase(purchaseEntity);
                UpdateCodePurchases(purchaseEntity.Code);
            }

            UpdateProducts();
        }

        public static void RemovePurchase(PurchaseEntity purchaseEntity)
        {
            lock(repoRwLock)
            {
                var codeEntity = purchaseEntity.Code;

                AppSystemDb.RemovePurchase(purchaseEntity.Id);
                UpdateCodePurchases(codeEntity);
            }

            UpdateProducts();
        }

        public static void RemovePurchase(int purchaseId)
        {
            RemovePurchase(new PurchaseEntity(AppSystemDb.GetPurchase(purchaseId)));
        }

        /// <summary>
        /// Takes repoLock and releases this instance's repository count and database count.
        /// </summary>
        public void Dispose()
        {
            lock(repoLock)
            {
                TryDisposeAppSystemRepo();
            }
        }

        /// <summary>
        /// Called by the repository and by ProductEntity's constructor; each code gets this product
        /// as its parent so it does not load the product again, and a null result gives an empty
        /// list.
        /// </summary>
        internal static void UpdateProductCodes(ProductEntity productEntity)
        {
            var codesData = AppSystemDb.GetProductCodes(productEntity.Id);
            if(codesData != null)
                productEntity.Codes = new List<CodeEntity>(codesData.Select(codeData => new CodeEntity(codeData, productEntity))).AsReadOnly();
            else
                productEntity.Codes = new List<CodeEntity>().AsReadOnly();
        }

        /// <summary>
        /// Used when a CodeEntity is built without a parent; the new ProductEntity loads its own
        /// code list in turn.
        /// </summary>
        internal static void UpdateCodeProduct(CodeEntity codeEntity)
        {
            codeEntity.Product = new ProductEntity(AppSystemDb.GetCodeProduct(codeEntity.Id));
        }

        /// <summary>
        /// Each purchase gets codeEntity as its parent; a null result from the database gives an
        /// empty list.
        /// </summary>
        internal static void UpdateCodePurchases(CodeEntity codeEntity)
        {
            var purchasesData = AppSystemDb.GetCodePurchases(codeEntity.Id);
            if(purchasesData != null)
                codeEntity.Purchases = new List<PurchaseEntity>(purchasesData.Select(purchaseData => new PurchaseEntity(purchaseData, codeEntity))).AsReadOnly();
            else
                codeEntity.Purchases = new List<PurchaseEntity>().AsReadOnly();
        }

        /// <summary>
        /// Used by PurchaseEntity when no code is passed; the new CodeEntity then loads its product
        /// and purchases.
        /// </summary>
        internal static void UpdatePurchaseCode(PurchaseEntity purchaseEntity)
        {
            purchaseEntity.Code = new CodeEntity(AppSystemDb.GetPurchaseCode(purchaseEntity.Id));
        }

        /// <summary>
        /// OrderBy on the object-typed key uses the default comparer, so the boxed DateTime values
        /// compare by date.
        /// </summary>
        private static void UpdateProducts()
        {
            var productsData = AppSystemDb.GetProducts();
            if(productsData != null)
                Products = new List<ProductEntity>(productsData.Select(productData => new ProductEntity(productData)).OrderBy(p => p.MinExpirationDate)).AsReadOnly();
            else
                Products = new List<ProductEntity>().AsReadOnly();
        }

        /// <summary>
        /// Only Name is checked; null or empty throws InvalidOperationException.
        /// </summary>
        private static void Validate(ProductEntity productEntity)
        {
            if(string.IsNullOrEmpty(productEntity.Name))
                throw new InvalidOperationException("Name cannot be empty");
        }

        /// <summary>
        /// Checks the code string and then its product, so Product must be set before a code is
        /// validated.
        /// </summary>
        private static void Validate(CodeEntity codeEntity)
        {
            if(string.IsNullOrEmpty(codeEntity.Code))
                throw new InvalidOperationException("Code cannot be empty");

            Validate(codeEntity.Product);
        }

        /// <summary>
        /// Chains from purchase to code to product, so one call checks all three levels.
        /// </summary>
        private static void Validate(PurchaseEntity purchaseEntity)
        {
            // PurchaseDate is ExpirationDate minus MaxAge days; e.g. an expiration ten days ahead
            // with MaxAge 5 gives a purchase date five days ahead, which is rejected.
            if(purchaseEntity.PurchaseDate > DateTime.Now.Date)
                throw new InvalidOperationException("Purchase date cannot be in the future");

            // A negative MaxAge is rejected; zero is allowed and puts the purchase date on the
            // expiration date.
            if(purchaseEntity.MaxAge < 0)
                throw new InvalidOperationException("Expiration date must be after purchase date");

            Validate(purchaseEntity.Code);
        }

        /// <summary>
        /// Takes no lock of its own; both callers hold repoRwLock when they call it.
        /// </summary>
        private static void RemoveCodeUnlocked(int codeId)
        {
            // Must remove this code's purchases before removing code.
            var purchases = AppSystemDb.GetCodePurchases(codeId);
            foreach(var purchaseData in purchases)
            {
                AppSystemDb.RemovePurchase(purchaseData.Id);
            }

            AppSystemDb.RemoveCode(codeId);
        }

        /// <summary>
        /// Disposes of AppSystemRepo if applicable.
        /// Note: Does not lock repoLock
        /// </summary>
        private static void TryDisposeAppSystemRepo()
        {
            --numRepos;

            // Each repository holds one count on the database as well.
            TryDisposeAppSystemDb();
        }

        /// <summary>
        /// Disposes of AppSystemDb if applicable.
        /// Note: Does not lock dbLock
        /// </summary>
        private static void TryDisposeAppSystemDb()
        {
            // E.g. with two repositories, numDbs is 2; the first Dispose leaves 1 and the second
            // reaches 0 and disposes the shared database.
            --numDbs;

            if(numDbs == 0)
                AppSystemDb.Dispose();
        }
    }
}
