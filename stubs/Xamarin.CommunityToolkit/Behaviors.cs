// Stand-in for Xamarin.CommunityToolkit (not served by NuGet): EventToCommandBehavior and UserStoppedTypingBehavior.
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    /// <summary>Gives the behavior its view's BindingContext, so that its bindings resolve against the page's view model.</summary>
    public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
    {
        protected TView View { get; private set; }

        protected override void OnAttachedTo(TView bindable)
        {
            base.OnAttachedTo(bindable);
            View = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
        }

        protected override void OnDetachingFrom(TView bindable)
        {
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            View = null;
            base.OnDetachingFrom(bindable);
        }

        void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = View?.BindingContext;
    }

    /// <summary>Runs Command when the view raises the event named EventName; the parameter is CommandParameter, else the event args.</summary>
    public class EventToCommandBehavior : BaseBehavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), propertyChanged: (b, o, n) => ((EventToCommandBehavior)b).Subscribe());

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        static readonly MethodInfo handlerMethod = typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        EventInfo subscribedEvent;
        Delegate handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            Subscribe();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unsubscribe(bindable);
            base.OnDetachingFrom(bindable);
        }

        void Subscribe()
        {
            if (View == null)
                return;
            Unsubscribe(View);
            if (string.IsNullOrWhiteSpace(EventName))
                return;
            subscribedEvent = View.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: no event '{EventName}' on {View.GetType().Name}.");
            handler = handlerMethod.CreateDelegate(subscribedEvent.EventHandlerType, this);
            subscribedEvent.AddEventHandler(View, handler);
        }

        void Unsubscribe(VisualElement view)
        {
            subscribedEvent?.RemoveEventHandler(view, handler);
            subscribedEvent = null;
            handler = null;
        }

        void OnEvent(object sender, object eventArgs)
        {
            // The toolkit's EventToCommandBehavior also has an EventArgsConverter property that
            // can turn the event args into the command parameter; this stub has no such property,
            // so the raw event args are passed whenever CommandParameter is null.
            var parameter = CommandParameter ?? eventArgs;
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }

    /// <summary>Runs Command (with the text) once the user has stopped typing for StoppedTypingTimeThreshold ms.</summary>
    public class UserStoppedTypingBehavior : BaseBehavior<InputView>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(UserStoppedTypingBehavior));

        public static readonly BindableProperty StoppedTypingTimeThresholdProperty =
            BindableProperty.Create(nameof(StoppedTypingTimeThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 1000);

        public static readonly BindableProperty ShouldDismissKeyboardAutomaticallyProperty =
            BindableProperty.Create(nameof(ShouldDismissKeyboardAutomatically), typeof(bool), typeof(UserStoppedTypingBehavior), false);

        CancellationTokenSource typingDelay;

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public int StoppedTypingTimeThreshold
        {
            get => (int)GetValue(StoppedTypingTimeThresholdProperty);
            set => SetValue(StoppedTypingTimeThresholdProperty, value);
        }

        public bool ShouldDismissKeyboardAutomatically
        {
            get => (bool)GetValue(ShouldDismissKeyboardAutomaticallyProperty);
            set => SetValue(ShouldDismissKeyboardAutomaticallyProperty, value);
        }

        protected override void OnAttachedTo(InputView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(InputView bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            typingDelay?.Cancel();
            base.OnDetachingFrom(bindable);
        }

        async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            typingDelay?.Cancel();
            var delay = typingDelay = new CancellationTokenSource();
            try
            {
                await Task.Delay(StoppedTypingTimeThreshold, delay.Token);
            }
            catch (TaskCanceledException)
            {
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                if (delay.IsCancellationRequested || View == null)
                    return;
                if (ShouldDismissKeyboardAutomatically)
                    View.Unfocus();
                // The toolkit's UserStoppedTypingBehavior also has CommandParameter and
                // MinimumLengthThreshold properties. This stub has neither: it always passes the
                // current text to the command, and it runs the command whatever the text's length.
                var text = View.Text;
                if (Command?.CanExecute(text) == true)
                    Command.Execute(text);
            });
        }
    }
}
