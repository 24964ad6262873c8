/*
 * Maps one row of the codes table to the code data interface, with explicit column names.
 * ToCodeData flattens a code entity for insert or update: it stores only the id of the entity's
 * Product, not the product itself. The remaining counts and averages are copied unchanged.
 */
using System;

using FeedWellCommon.DAL.Models.Data;
using FeedWellCommon.DAL.Models.Entities;

using SQLite;

namespace FeedWellSqlData.Models
{
    [Table("codes")]
    internal class CodeData : ICodeData
    {
        [Column("id"), PrimaryKey, AutoIncrement]
        public Int32 Id { get; set; }

        [Column("productid")]
        public Int32 ProductId { get; set; }

        [Column("code")]
        public String Code { get; set; }

        [Column("numFinished")]
        public Int32 NumFinished { get; set; }

        [Column("numExpired")]
        public Int32 NumExpired { get; set; }

        [Column("avgMaxAge")]
        public Double AvgMaxAge { get; set; }

        [Column("avgAge")]
        public Double AvgAge { get; set; }


        /// <summary>
        /// codeEntity.Product must be set, because its Id is read to fill ProductId.
        /// </summary>
        internal static CodeData ToCodeData(CodeEntity codeEntity)
        {
            return new CodeData
            {
                Id = codeEntity.Id,
                ProductId = codeEntity.Product.Id,
                Code = codeEntity.Code,
                NumFinished = codeEntity.NumFinished,
                NumExpired = codeEntity.NumExpired,
                AvgMaxAge = codeEntity.AvgMaxAge,
                AvgAge = codeEntity.AvgAge,
            };
        }   
    }
}
