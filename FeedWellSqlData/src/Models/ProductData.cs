/*
 * Maps one row of the products table to the product data interface. ToProductData copies an
 * entity's id and name so that the connection can insert or update it.
 */
using System;

using FeedWellCommon.DAL.Models.Data;
using FeedWellCommon.DAL.Models.Entities;

using SQLite;

namespace FeedWellSqlData.Models
{    [Table("products")]
    internal class ProductData : IProductData
    {
        [Column("id"), PrimaryKey, AutoIncrement]
        public Int32 Id { get; set; }

        [Column("name")]
        public String Name { get; set; }


        internal static ProductData ToProductData(ProductEntity productEntity)
        {
            return new ProductData
            {
                Id = productEntity.Id,
                Name = productEntity.Name
            };
        }
    }
}
