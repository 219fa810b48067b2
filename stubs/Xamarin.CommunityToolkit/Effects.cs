// Stand-in for Xamarin.CommunityToolkit (not served by NuGet): TouchEffect attached properties and StatusBarStyle.
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    public enum StatusBarStyle
    {
        Default = 0,
        LightContent = 1,
        DarkContent = 2
    }

    /// <summary>Carries a view's touch command; the device runs GetCommand(view) with GetCommandParameter(view) on a tap.
    /// The native ripple (NativeAnimation, NativeAnimationColor) is kept as set, a text screen draws none.</summary>
    public static class TouchEffect
    {
        /// <summary>
        /// Setting Command in the library also adds a TouchEffect to the view's Effects; here each
        /// property is only stored, and this class never runs the command or draws anything.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEffect), null);

        public static readonly BindableProperty NativeAnimationProperty =
            BindableProperty.CreateAttached("NativeAnimation", typeof(bool), typeof(TouchEffect), false);

        public static readonly BindableProperty NativeAnimationColorProperty =
            BindableProperty.CreateAttached("NativeAnimationColor", typeof(Color), typeof(TouchEffect), Color.Default);

        public static ICommand GetCommand(BindableObject bindable) => (ICommand)bindable.GetValue(CommandProperty);

        public static void SetCommand(BindableObject bindable, ICommand value) => bindable.SetValue(CommandProperty, value);

        public static object GetCommandParameter(BindableObject bindable) => bindable.GetValue(CommandParameterProperty);

        public static void SetCommandParameter(BindableObject bindable, object value) => bindable.SetValue(CommandParameterProperty, value);

        public static bool GetNativeAnimation(BindableObject bindable) => (bool)bindable.GetValue(NativeAnimationProperty);

        public static void SetNativeAnimation(BindableObject bindable, bool value) => bindable.SetValue(NativeAnimationProperty, value);

        public static Color GetNativeAnimationColor(BindableObject bindable) => (Color)bindable.GetValue(NativeAnimationColorProperty);

        public static void SetNativeAnimationColor(BindableObject bindable, Color value) => bindable.SetValue(NativeAnimationColorProperty, value);
    }
}
