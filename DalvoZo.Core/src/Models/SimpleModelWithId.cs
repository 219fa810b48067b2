/*
 * Adds an integer Id to SimpleModel for models that carry one.
 */
namespace DalvoZo.Core.Models
{
    public abstract class SimpleModelWithId : SimpleModel
    {
        public int Id { get; set; }
    }
}
