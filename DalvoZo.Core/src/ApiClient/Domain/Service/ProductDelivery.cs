/*
 * Two delivery options, each tagged with its own key string through LocalizedDescription.
 */
using DalvoZo.Core.Utilities;

namespace DalvoZo.Core.ApiClient.Domain.Service
{
    public enum ProductDelivery
    {
        [LocalizedDescription("Service.Giving.Products.Item1")]
        Courier = 1,

        [LocalizedDescription("Service.Giving.Products.Item2")]
        Store = 2
    }
}
