// Stand-in for Xamarin.CommunityToolkit (not served by NuGet): Popup, Expander, RangeSlider.
using System.Windows.Input;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>A popup: ShowPopupAsync puts it on OpenPopups, which the device shows, and Dismiss(result) takes it off
    /// and completes Result.</summary>
    [ContentProperty(nameof(Content))]
    public class Popup : View
    {
        static readonly List<Popup> openPopups = new List<Popup>();

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Popup), propertyChanged: OnContentChanged);

        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(nameof(Size), typeof(Size), typeof(Popup), default(Size));

        public static readonly BindableProperty IsLightDismissEnabledProperty =
            BindableProperty.Create(nameof(IsLightDismissEnabled), typeof(bool), typeof(Popup), true);

        TaskCompletionSource<object> result = new TaskCompletionSource<object>();

        /// <summary>The popups shown, oldest first; the last one is on top.</summary>
        public static IReadOnlyList<Popup> OpenPopups => openPopups;

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public Size Size
        {
            get => (Size)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        /// <summary>Whether a tap outside (or back) closes it; the device then calls Dismiss(null).</summary>
        public bool IsLightDismissEnabled
        {
            get => (bool)GetValue(IsLightDismissEnabledProperty);
            set => SetValue(IsLightDismissEnabledProperty, value);
        }

        public Task<object> Result => result.Task;

        /// <summary>
        /// No Dismissed event exists or is raised here; the library's popup raises Dismissed with
        /// the result when dismissed.
        /// </summary>
        public void Dismiss(object result)
        {
            openPopups.Remove(this);
            this.result.TrySetResult(result);
        }

        internal Task<object> Show(Element owner)
        {
            if (result.Task.IsCompleted)
                result = new TaskCompletionSource<object>();
            Parent = owner;
            openPopups.Remove(this);
            openPopups.Add(this);
            return result.Task;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Content != null)
                SetInheritedBindingContext(Content, BindingContext);
        }

        static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var popup = (Popup)bindable;
            if (oldValue is View oldContent)
                oldContent.Parent = null;
            if (newValue is View content)
            {
                content.Parent = popup;
                SetInheritedBindingContext(content, popup.BindingContext);
            }
        }
    }

    /// <summary>Shows its Content only while IsExpanded.</summary>
    public class Expander : ContentView
    {
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Expander)b).ApplyExpanded());

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == ContentProperty.PropertyName)
                ApplyExpanded();
        }

        /// <summary>
        /// Only Content.IsVisible follows IsExpanded: there is no Header, tap toggling or
        /// animation, which the library's Expander has.
        /// </summary>
        void ApplyExpanded()
        {
            if (Content != null)
                Content.IsVisible = IsExpanded;
        }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    // Imported by the first commit, nothing from it is used.
    internal static class NamespacePlaceholder { }
}

namespace Xamarin.CommunityToolkit.Core
{
    // Imported by the first commit, nothing from it is used.
    internal static class NamespacePlaceholder { }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    // A price range picked with two thumbs; the device sets LowerValue/UpperValue and runs DragCompletedCommand.
    public class RangeSlider : View
    {
        public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create(nameof(MinimumValue), typeof(double), typeof(RangeSlider), 0d);
        public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create(nameof(MaximumValue), typeof(double), typeof(RangeSlider), 1d);
        /// <summary>
        /// LowerValue and UpperValue are stored as set, so nothing keeps MinimumValue &lt;=
        /// LowerValue &lt;= UpperValue &lt;= MaximumValue, which the library's RangeSlider enforces
        /// by coercion.
        /// </summary>
        public static readonly BindableProperty LowerValueProperty = BindableProperty.Create(nameof(LowerValue), typeof(double), typeof(RangeSlider), 0d, BindingMode.TwoWay);
        public static readonly BindableProperty UpperValueProperty = BindableProperty.Create(nameof(UpperValue), typeof(double), typeof(RangeSlider), 1d, BindingMode.TwoWay);
        public static readonly BindableProperty DragCompletedCommandProperty = BindableProperty.Create(nameof(DragCompletedCommand), typeof(ICommand), typeof(RangeSlider));
        public double MinimumValue { get => (double)GetValue(MinimumValueProperty); set => SetValue(MinimumValueProperty, value); }
        public double MaximumValue { get => (double)GetValue(MaximumValueProperty); set => SetValue(MaximumValueProperty, value); }
        public double LowerValue { get => (double)GetValue(LowerValueProperty); set => SetValue(LowerValueProperty, value); }
        public double UpperValue { get => (double)GetValue(UpperValueProperty); set => SetValue(UpperValueProperty, value); }
        public ICommand DragCompletedCommand { get => (ICommand)GetValue(DragCompletedCommandProperty); set => SetValue(DragCompletedCommandProperty, value); }
    }
}
