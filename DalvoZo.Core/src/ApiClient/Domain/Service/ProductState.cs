/*
 * Whether a product works, with each member carrying its own key string through
 * LocalizedDescription; values start at 1.
 */
using DalvoZo.Core.Utilities;

namespace DalvoZo.Core.ApiClient.Domain.Service
{
    public enum ProductState
    {
        [LocalizedDescription("Service.Product.State.Working")]
        Working = 1,

        [LocalizedDescription("Service.Product.State.NotWorking")]
        NotWorking = 2
    }
}
