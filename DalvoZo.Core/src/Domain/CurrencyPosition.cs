/*
 * Lists the currency positions; End, at value 0, is the default.
 */
namespace DalvoZo.Core.Domain
{
    public enum CurrencyPosition
    {
        End,
        Start
    }
}
