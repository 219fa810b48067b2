/*
 * Lists the entity kinds, with None first so the default is None.
 */
namespace DalvoZo.Core.Domain
{
    public enum EntityType
    {
        None,
        Product,
        Category,
        Manufacturer,
        Topic
    }
}
