/*
 * Integer Id carried by every stored row and copied by the entity constructors.
 */
namespace FeedWellCommon.DAL.Models.Data
{
    public interface INodeData
    {
        int Id { get; set; }
    }
}
