/*
 * Registers a renderer for CustomTabbedPage that scans the renderer's children and their children.
 * It sets any BottomNavigationView found among those grandchildren to Gone. Views nested deeper
 * are not searched.
 */
[assembly: ExportRenderer(typeof(CustomTabbedPage), typeof(DalvoZo.Droid.Renderers.CustomTabbedPageRenderer))]
namespace DalvoZo.Droid.Renderers;

/// <summary>
/// This class is used to hide the default BottomNavigation Bar
/// </summary>
public sealed class CustomTabbedPageRenderer : TabbedPageRenderer
{
    public CustomTabbedPageRenderer(Context context)
        : base(context)
    {

    }

    protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
    {
        base.OnElementChanged(e);

        // Skips re-attachment and detachment, so the scan runs only when a first element is
        // attached.
        if (e.OldElement is not null || e.NewElement is null)
        {
            return;
        }

        for(int i = 0; i <= ViewGroup.ChildCount - 1; i++)
        {
            var childView = ViewGroup.GetChildAt(i);

            if (childView is ViewGroup childViewGroup)
            {
                for (int j = 0; j <= childViewGroup.ChildCount - 1; j++)
                {
                    var grandChildView = childViewGroup.GetChildAt(j);

                    if (grandChildView is BottomNavigationView bottomNavigationView)
                    {
                        bottomNavigationView.Visibility = Android.Views.ViewStates.Gone;
                    }
                }
            }
        }
    } 
}
