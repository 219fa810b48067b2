/*
 * Carries two command slots, a parameterless Command and a CategoryCommand whose CategoryModel
 * argument is stored in CategoryCommandParameter; IsCategory is a plain flag, and nothing here
 * ties it to which command is set.
 */
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Categories;

public sealed class SideMenuOptionModel : SimpleModel
{
    public string Icon { get; set; }
    public string Name { get; set; }
    public IAsyncCommand Command { get; set; }
    public bool IsConnect { get; set; }
    public bool IsCategory { get; set; }
    public IAsyncCommand<CategoryModel> CategoryCommand { get; set; }
    public CategoryModel CategoryCommandParameter { get; set; }
}
