// Stand-in for Xamarin.CommunityToolkit (not served by NuGet): async commands and ObservableRangeCollection.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();
    }

    public interface IAsyncCommand<T> : ICommand
    {
        Task ExecuteAsync(T parameter);
    }

    /// <summary>Runs its task on Execute. A fault is rethrown from the async void Execute, so it reaches the
    /// synchronization context (the UI thread) as an unhandled exception instead of vanishing.</summary>
    public abstract class BaseAsyncCommand : ICommand
    {
        readonly bool allowsMultipleExecutions;
        int executions;

        protected BaseAsyncCommand(bool allowsMultipleExecutions) => this.allowsMultipleExecutions = allowsMultipleExecutions;

        public event EventHandler CanExecuteChanged;

        public bool IsExecuting => executions > 0;

        public bool CanExecute(object parameter) => allowsMultipleExecutions || !IsExecuting;

        public async void Execute(object parameter) => await RunAsync(parameter);

        protected async Task RunAsync(object parameter)
        {
            if (!CanExecute(parameter))
                return;
            SetExecutions(+1);
            try
            {
                await Invoke(parameter);
            }
            finally
            {
                SetExecutions(-1);
            }
        }

        protected abstract Task Invoke(object parameter);

        void SetExecutions(int delta)
        {
            executions += delta;
            if (!allowsMultipleExecutions)
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class AsyncCommand : BaseAsyncCommand, IAsyncCommand
    {
        readonly Func<Task> execute;

        /// <summary>
        /// Only execute and allowsMultipleExecutions are taken; the library's canExecute,
        /// onException and continueOnCapturedContext arguments are absent.
        /// </summary>
        public AsyncCommand(Func<Task> execute, bool allowsMultipleExecutions = true) : base(allowsMultipleExecutions)
            => this.execute = execute ?? throw new ArgumentNullException(nameof(execute));

        public Task ExecuteAsync() => RunAsync(null);

        protected override Task Invoke(object parameter) => execute();
    }

    public class AsyncCommand<T> : BaseAsyncCommand, IAsyncCommand<T>
    {
        readonly Func<T, Task> execute;

        public AsyncCommand(Func<T, Task> execute, bool allowsMultipleExecutions = true) : base(allowsMultipleExecutions)
            => this.execute = execute ?? throw new ArgumentNullException(nameof(execute));

        public Task ExecuteAsync(T parameter) => RunAsync(parameter);

        /// <summary>
        /// A parameter of another type fails this cast with InvalidCastException, where the library
        /// throws its InvalidCommandParameterException.
        /// </summary>
        protected override Task Invoke(object parameter) => execute(parameter == null ? default : (T)parameter);
    }

    /// <summary>
    /// Only AddRange is offered; the library's RemoveRange, Replace and ReplaceRange are absent.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection() { }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection) { }

        /// <summary>Adds the items and raises one event: Add (with the items and their start index) or Reset.</summary>
        public void AddRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            if (notificationMode != NotifyCollectionChangedAction.Add && notificationMode != NotifyCollectionChangedAction.Reset)
                throw new ArgumentException("Mode must be Add or Reset.", nameof(notificationMode));
            CheckReentrancy();

            var startIndex = Count;
            var added = new List<T>(collection);
            if (added.Count == 0)
                return;
            foreach (var item in added)
                Items.Add(item);

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(notificationMode == NotifyCollectionChangedAction.Reset
                ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)
                : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, startIndex));
        }
    }
}
