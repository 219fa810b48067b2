/*
 * Lists the location steps from country down to street, with None last.
 */
namespace DalvoZo.Core.Domain
{
    public enum ChoosingLocationStep
    {
        Country,
        County,
        State,
        City,
        Street,
        None
    }
}
