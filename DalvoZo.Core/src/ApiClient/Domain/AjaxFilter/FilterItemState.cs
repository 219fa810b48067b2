/*
 * Lists four states a filter item can take, valued zero to three.
 */
namespace DalvoZo.Core.ApiClient.Domain.AjaxFilter
{
    public enum FilterItemState
    {
        Unchecked = 0,
        Checked = 1,
        CheckedDisabled = 2,
        Disabled = 3
    }
}
