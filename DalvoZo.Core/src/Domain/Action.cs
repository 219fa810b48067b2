/*
 * Lists the action kinds, with explicit values from 0 to 4.
 */
namespace DalvoZo.Core.Domain
{
    public enum Action
    {
        DoNothing = 0,
        OpenWeb = 1,
        GoToEntity = 2,
        GoToPage = 3,
        SlideTo = 4
    }
}
