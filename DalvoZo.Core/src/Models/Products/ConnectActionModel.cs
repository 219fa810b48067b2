/*
 * Topic action that also carries the id of one product.
 */
using DalvoZo.Core.Models.Topics;

namespace DalvoZo.Core.Models.Products
{
    public sealed class ConnectActionModel : TopicActionModel
    {
        public int ProductId { get; set; }
    }
}
