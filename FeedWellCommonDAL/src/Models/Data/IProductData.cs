/*
 * Stored product row that holds only an Id and a Name.
 */
namespace FeedWellCommon.DAL.Models.Data
{
    public interface IProductData : INodeData
    {
        string Name { set; get; }
    }
}
