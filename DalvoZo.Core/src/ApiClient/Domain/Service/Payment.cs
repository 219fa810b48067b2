/*
 * Two payment bases for a service, warranty or cost, valued 1 and 2.
 */
namespace DalvoZo.Core.ApiClient.Domain.Service
{
    public enum Payment
    {
        WarrantyBased = 1,
        CostBased = 2
    }
}
