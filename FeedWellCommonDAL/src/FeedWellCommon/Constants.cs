/*
 * Collection names the repository checks for when it is constructed and creates if they are
 * absent.
 */
namespace FeedWellCommon
{
    public class Constants
    {
        public const string ProductsCollectionName = "products";
        public const string CodesCollectionName = "codes";
        public const string PurchasesCollectionName = "purchases";
    }
}
