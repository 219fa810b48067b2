/*
 * Registers a renderer for BorderlessEntry that removes the native field's background, sets all
 * padding to zero and centres the text vertically, after the base renderer has created the
 * control.
 */
[assembly: ExportRenderer(typeof(BorderlessEntry), typeof(DalvoZo.Droid.Renderers.BorderlessEntryRenderer))]
namespace DalvoZo.Droid.Renderers;

public sealed class BorderlessEntryRenderer : EntryRenderer
{
    public BorderlessEntryRenderer()
        : base(Android.App.Application.Context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
    {
        base.OnElementChanged(e);

        if (Control is not null)
        {
            Control.SetBackground(null!);
            Control.SetPadding(0, 0, 0, 0);
            Control.Gravity = GravityFlags.CenterVertical;
        }
    }
}
