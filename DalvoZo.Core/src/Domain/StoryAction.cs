/*
 * Lists the story steps; Next is 0, so it is the default.
 */
namespace DalvoZo.Core.Domain
{
    public enum StoryAction
    {
        Next,
        Previous
    }
}
