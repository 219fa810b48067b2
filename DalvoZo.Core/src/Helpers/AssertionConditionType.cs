/*
 * Lists the four assertion conditions: true, false, null and not null.
 */
namespace DalvoZo.Core.Helpers
{
    public enum AssertionConditionType
    {
        IS_TRUE,

        IS_FALSE,

        IS_NULL,

        IS_NOT_NULL
    }
}
