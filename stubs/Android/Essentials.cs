// Stand-in for the Android part of Xamarin.Essentials: Platform.Init and Platform.CurrentActivity.
using Android.App;
using Android.OS;
using Android.Runtime;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        private static Activity? initialized;
        public static void Init(Activity activity, Bundle? bundle) => initialized = activity;

        /// <summary>The foreground activity (the one Init was given until another comes to the front).</summary>
        public static Activity CurrentActivity => PhoneOS.CurrentActivity ?? initialized!;
    }
}
