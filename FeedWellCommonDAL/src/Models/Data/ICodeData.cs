/*
 * Stored code row linked to its product by ProductId, with counters and averages copied into
 * CodeEntity.
 */
namespace FeedWellCommon.DAL.Models.Data
{
    public interface ICodeData : INodeData
    {
        int ProductId { set; get; }
        string Code { set; get; }
        int NumFinished { set; get; }
        int NumExpired { set; get; }
        double AvgMaxAge { set; get; }
        double AvgAge { set; get; }
    }
}
