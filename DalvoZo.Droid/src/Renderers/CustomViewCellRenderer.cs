/*
 * Registers a cell renderer that paints a CustomViewCell with its SelectedItemBackgroundColor
 * while selected. GetCellCore keeps the created view and its original background. Each IsSelected
 * change then flips a local flag instead of reading the cell, switching between the colour and the
 * saved background.
 */
[assembly: ExportRenderer(typeof(CustomViewCell), typeof(DalvoZo.Droid.Renderers.CustomViewCellRenderer))]
namespace DalvoZo.Droid.Renderers;

public sealed class CustomViewCellRenderer : ViewCellRenderer
{
    private Android.Views.View? cellCore;
    private Android.Graphics.Drawables.Drawable? unselectedBackground;
    private bool selected;

    protected override Android.Views.View GetCellCore(
        Xamarin.Forms.Cell item,
        Android.Views.View? convertView,
        ViewGroup? parent,
        Context? context)
    {
        cellCore =
            base.GetCellCore(item, convertView, parent, context!)!;

        // The flag resets to unselected whenever a view is handed out, and the view's current
        // background is saved for restoring later.
        selected = false;
        unselectedBackground = cellCore.Background;

        return cellCore;
    }

    protected override void OnCellPropertyChanged(
        object? sender,
        PropertyChangedEventArgs? args)
    {
        base.OnCellPropertyChanged(sender, args);

        if (args?.PropertyName != "IsSelected")
        {
            return;
        }

        selected = !selected;

        if (selected)
        {
            if (sender is CustomViewCell cell)
            {
                cellCore!
                    .SetBackgroundColor(
                        cell.SelectedItemBackgroundColor.ToAndroid());
            }
        }
        else
        {
            cellCore?.SetBackground(unselectedBackground!);
        }
    }
}
