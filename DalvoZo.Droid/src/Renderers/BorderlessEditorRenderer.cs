/*
 * Registers a renderer for BorderlessEditor that, once the native control exists, replaces its
 * background with a transparent drawable.
 */
[assembly: ExportRenderer(typeof(BorderlessEditor), typeof(DalvoZo.Droid.Renderers.BorderlessEditorRenderer))]
namespace DalvoZo.Droid.Renderers;

public sealed class BorderlessEditorRenderer : EditorRenderer
{
    public BorderlessEditorRenderer()
        : base(Android.App.Application.Context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
    {
        base.OnElementChanged(e);
        if (Control is not null)
        {
            Control.Background =
                new ColorDrawable(Android.Graphics.Color.Transparent);
        }
    }
}
