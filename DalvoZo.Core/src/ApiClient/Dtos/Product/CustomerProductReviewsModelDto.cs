/*
 * A customer's reviews page: the reviews as CustomerProductReviewModelDto entries, with a
 * PagerModel for paging.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record CustomerProductReviewsModelDto : ModelDto
    {
        public List<CustomerProductReviewModelDto> ProductReviews { get; set; }
        public PagerModelDto PagerModel { get; set; }
    }
}
