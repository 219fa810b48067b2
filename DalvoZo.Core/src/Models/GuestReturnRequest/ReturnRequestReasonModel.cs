/*
 * A return reason option, named by Name on top of the base class members.
 */
namespace DalvoZo.Core.Models.GuestReturnRequest;

public sealed class ReturnRequestReasonModel : BaseModelWithId
{
    public string Name { get; set; }
}
