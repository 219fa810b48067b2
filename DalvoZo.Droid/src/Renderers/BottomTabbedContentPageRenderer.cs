[assembly: ExportRenderer(typeof(BottomTabbedContentPage), typeof(DalvoZo.Droid.Renderers.BottomTabbedContentPageRenderer))]
namespace DalvoZo.Droid.Renderers;

public sealed class BottomTabbedContentPageRenderer : PageRenderer
{
    public BottomTabbedContentPageRenderer()
        : base(Platform.CurrentActivity)
    {
        // this class intentionally doesn't implement anything
        // the general idea is to get a reference to the context
        // of the current activity
    }
}
