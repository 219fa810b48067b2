/*
 * Response listing a customer's orders as OrderDto summaries.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Orders
{
    public sealed record CustomerOrdersResponse : BaseDto
    {
        public List<OrderDto> Orders { get; set; }
    }
}
