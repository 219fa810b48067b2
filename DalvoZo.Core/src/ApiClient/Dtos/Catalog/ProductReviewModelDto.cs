/*
 * One review of a product, with the author's id and name, title, text, reply and rating. WrittenOn
 * is a DateTime. The review also carries its helpfulness counts and, in
 * AdditionalProductReviewList, the ratings for each review type.
 */
using System;
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductReviewModelDto : EntityModelDto
    {
        public int CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string Title { get; set; }
        public string ReviewText { get; set; }
        public string ReplyText { get; set; }
        public int Rating { get; set; }
        public DateTime WrittenOn { get; set; }
        public ProductReviewHelpfulnessModelDto Helpfulness { get; set; }
        public List<ProductReviewReviewTypeMappingModelDto> AdditionalProductReviewList { get; set; }
    }
}
