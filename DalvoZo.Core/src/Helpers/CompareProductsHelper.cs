/*
 * Adds, removes and clears products in a single static compare model that every caller shares.
 * After each change it rebuilds the specification table so that every product has one entry per
 * header name, in header order. AddProduct copies only the needed fields from a
 * ProductDetailsModel and drops the oldest entry once the count passes
 * Defaults.MaxNumberOfProductsToCompare.
 */
using System.Collections.Generic;
using System.Linq;
using DalvoZo.Core.Models.Products;

namespace DalvoZo.Core.Helpers
{
    /// <summary>
    /// The compare list of this session: one shared model whose headers are the specification names of all its products.
    /// </summary>
    public static class CompareProductsHelper
    {
        private static readonly CompareProductsModel compareProducts = new CompareProductsModel();

        public static CompareProductsModel GetCompareProductsModel() => compareProducts;

        public static bool AddProduct(ProductDetailsModel product)
        {
            // A null product or an id already in the list changes nothing and returns false.
            if (product == null || compareProducts.Products.Any(p => p.Id == product.Id))
            {
                return false;
            }

            // Missing pictures, price or specifications give null or an empty list; an attribute's
            // values are joined with ", ", e.g. S and M give "S, M".
            compareProducts.Products.Add(new CompareProductModel
            {
                Id = product.Id,
                Name = product.Name,
                ImageUrl = product.PictureModels?.FirstOrDefault()?.ImageUrl,
                PriceValue = product.ProductPrice?.PriceValue,
                Specifications = (product.ProductSpecificationModel?.Groups ?? new List<ProductSpecificationAttributeGroupModel>())
                    .SelectMany(g => g.Attributes ?? new List<ProductSpecificationAttributeModel>())
                    .Select(a => new CompareProductSpecificationModel
                    {
                        Name = a.Name,
                        Value = string.Join(", ", (a.Values ?? new List<ProductSpecificationAttributeValueModel>()).Select(v => v.ValueRaw))
                    }).ToList()
            });
            // The check runs after the add, so with a limit of 4 the fifth product pushes out
            // index 0, the earliest one.
            if (compareProducts.Products.Count > Defaults.MaxNumberOfProductsToCompare)
            {
                compareProducts.Products.RemoveAt(0);
            }
            AlignSpecifications();
            return true;
        }

        public static void RemoveProduct(CompareProductModel product)
        {
            // Matching is by Id, so a different instance with the same id still removes the listed
            // one; null removes nothing.
            var item = compareProducts.Products.FirstOrDefault(p => p.Id == product?.Id);
            if (item != null)
            {
                compareProducts.Products.Remove(item);
                AlignSpecifications();
            }
        }

        public static void ClearProducts()
        {
            compareProducts.Products.Clear();
            AlignSpecifications();
        }

        // One row per specification name in any product; a product without it shows an empty value.
        private static void AlignSpecifications()
        {
            // Only names with a non-null value count, in first-seen order; a name shared by two
            // products gives one row.
            var names = compareProducts.Products
                .SelectMany(p => p.Specifications.Where(s => s.Value != null).Select(s => s.Name))
                .Distinct().ToList();

            // IsOddRow is true for even indices, so the first row, index 0, is marked odd as in
            // 1-based counting.
            compareProducts.Headers = names
                .Select((name, i) => new CompareProductHeaderModel { Name = name, IsOddRow = i % 2 == 0 }).ToList();

            foreach (var product in compareProducts.Products)
            {
                // Each list is rebuilt in header order; a name the product lacks gets a null
                // Value, and for a repeated name the first value wins.
                product.Specifications = names.Select((name, i) => new CompareProductSpecificationModel
                {
                    Name = name,
                    IsOddRow = i % 2 == 0,
                    Value = product.Specifications.FirstOrDefault(s => s.Name == name)?.Value
                }).ToList();
            }
        }
    }
}
