/*
 * Sets the bottom margin of the view it listens to from the navigation bar height. It also stores
 * that height in device-independent units, and whether the display has a cutout, in CoreApp. Every
 * path returns Consumed.
 */
namespace DalvoZo.Droid.Helpers;

public sealed class OnApplyWindowListener : Java.Lang.Object, IOnApplyWindowInsetsListener
{
    public WindowInsetsCompat? OnApplyWindowInsets(
        Android.Views.View? v,
        WindowInsetsCompat? insets)
    {
        // A navigation bar background view with zero height is treated as hardware buttons, and
        // the margin becomes 0.
        bool hardwareButtonEnabled = Platform.CurrentActivity
            .FindViewById(Android.Resource.Id.NavigationBarBackground)?
                .LayoutParameters?
                .Height == 0;

        Context? context = Android.App.Application.Context;
        Android.Content.Res.Resources? resources = context.Resources;

        if (resources is null)
        {
            return WindowInsetsCompat.Consumed;
        }

        int resourceId = resources.GetIdentifier(
            "navigation_bar_height",
            "dimen",
            "android");

        if (resourceId < 0)
        {
            return WindowInsetsCompat.Consumed;
        }

        int bottomHeight = hardwareButtonEnabled ? 0 : resources.GetDimensionPixelSize(resourceId);

        FrameLayout.LayoutParams? layoutParams =
            (FrameLayout.LayoutParams?)v?.LayoutParameters;

        if (layoutParams is null)
        {
            return WindowInsetsCompat.Consumed;
        }

        layoutParams.BottomMargin =
                        bottomHeight;

        v!.LayoutParameters =
            layoutParams;

        // Converts pixels to scaled units, for example 126 px at factor 3 gives 42.
        CoreApp.BottomBarHeight =
                        bottomHeight / Device.Info.ScalingFactor;

        CoreApp.AndroidHasNotch = insets.DisplayCutout is not null;

        return WindowInsetsCompat.Consumed;
    }
}
