/*
 * Describes one selectable option: an icon string, a name, an async command and a flag, none of
 * which raise change notification.
 */
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Account;

public sealed class AccountOptionModel : SimpleModel
{
    public string Icon { get; set; }
    public string Name { get; set; }
    public IAsyncCommand Command { get; set; }
    public bool IsConnect { get; set; }
}
