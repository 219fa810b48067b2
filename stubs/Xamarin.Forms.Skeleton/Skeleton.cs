// Stand-in for Xamarin.Forms.Skeleton (not served by NuGet): while IsBusy, a view shows as a grey placeholder box; a parent (IsParent) only groups busy children.
namespace Xamarin.Forms.Skeleton
{
    public static class Skeleton
    {
        /// <summary>
        /// The placeholder grey is fixed in this stub. The Xamarin.Forms.Skeleton library lets each
        /// view set its own placeholder colour through an attached property.
        /// </summary>
        private static readonly Color PlaceholderColor = Color.FromHex("#E0E0E0");

        public static readonly BindableProperty IsParentProperty =
            BindableProperty.CreateAttached("IsParent", typeof(bool), typeof(Skeleton), false);

        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.CreateAttached("IsBusy", typeof(bool), typeof(Skeleton), false, propertyChanged: OnIsBusyChanged);

        private static readonly BindableProperty SavedBackgroundColorProperty =
            BindableProperty.CreateAttached("SavedBackgroundColor", typeof(Color), typeof(Skeleton), Color.Default);

        public static bool GetIsParent(BindableObject bindable) => (bool)bindable.GetValue(IsParentProperty);

        public static void SetIsParent(BindableObject bindable, bool value) => bindable.SetValue(IsParentProperty, value);

        private static void OnIsBusyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is VisualElement view) || GetIsParent(view))
            {
                return;
            }

            if ((bool)newValue)
            {
                view.SetValue(SavedBackgroundColorProperty, view.BackgroundColor);
                view.BackgroundColor = PlaceholderColor;
            }
            else
            {
                view.BackgroundColor = (Color)view.GetValue(SavedBackgroundColorProperty);
            }
        }
    }
}
