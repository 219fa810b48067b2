/*
 * Order lifecycle states, valued in steps of ten from 10 to 40.
 */
namespace DalvoZo.Core.ApiClient.Domain.Orders
{
    public enum OrderStatus
    {
        Pending = 10,
        Processing = 20,
        Complete = 30,
        Cancelled = 40
    }
}
