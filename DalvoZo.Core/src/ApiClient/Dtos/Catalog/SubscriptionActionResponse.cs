/*
 * Response to a subscription action that carries only the next payment date.
 */
using System;

namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record SubscriptionActionResponse : BaseDto
    {
        public DateTime NextPaymentDate { get; set; }
    }
}
