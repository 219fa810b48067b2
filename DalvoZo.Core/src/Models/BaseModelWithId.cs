/*
 * Adds an integer Id to BaseModel; it does not notify and defaults to 0.
 */
namespace DalvoZo.Core.Models
{
    public abstract class BaseModelWithId : BaseModel
    {
        public int Id { get; set; }
    }
}
