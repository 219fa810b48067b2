/*
 * Abstract base for view models that raises property change notifications for shared UI state
 * flags and provides back navigation and error handling. Derived classes override InitializeAsync
 * for loading and wrap awaited work in RunSafeAsync, which toggles IsBusy and turns exceptions
 * into toasts. The toast service is resolved once in the constructor, so it must be registered
 * with DependencyService before any view model is created.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        private bool _isInitialized;
        private bool _multipleInitializations;
        private bool _isVisibleShimmer;
        private bool _isRefreshing;
        private bool _isBusy;
        private bool _isInvalidEmail;

        /// <summary>
        /// Sets IsVisibleShimmer through its property, so the shimmer shows from the start unless a
        /// subclass passes false.
        /// </summary>
        protected BaseViewModel(bool shimmerByDefault = true, bool hasNoInternetContent = false, bool reactToConnectivityChanges = false, bool enableContentRating = false)
        {
            IsVisibleShimmer = shimmerByDefault;
            ToastNotificationService = DependencyService.Get<IToastNotificationService>();
        }
        protected IToastNotificationService ToastNotificationService { get; }

        public bool IsInitialized
        {
            get => _isInitialized;
            protected set
            {
                _isInitialized = value;
                OnPropertyChanged();
            }
        }

        public bool MultipleInitializations
        {
            get => _multipleInitializations;
            protected set
            {
                _multipleInitializations = value;
                OnPropertyChanged();
            }
        }

        public bool IsVisibleShimmer
        {
            get => _isVisibleShimmer;
            set
            {
                _isVisibleShimmer = value;
                OnPropertyChanged();
            }
        }


        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                OnPropertyChanged();
            }
        }
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged();
            }
        }
        public bool IsInvalidEmail
        {
            get => _isInvalidEmail;
            set
            {
                _isInvalidEmail = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Each read builds a new AsyncCommand that pops the current page through BackPressedAsync.
        /// </summary>
        public IAsyncCommand BackCommand => new AsyncCommand(BackPressedAsync);

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// The default only marks the view model as initialized; an override that skips the base
        /// call must set IsInitialized itself.
        /// </summary>
        public virtual Task InitializeAsync()
        {
            IsInitialized = true;
            return Task.CompletedTask;
        }

        public virtual async Task BackPressedAsync()
        {
            await MainPagesContainerPage.PopAsync();
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this with no
        /// argument.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// The task is already running when it is passed in, so IsBusy turns on only once awaiting
        /// starts. On failure this returns null instead of throwing. A CustomException shows its
        /// own message in a long toast, and any other exception shows a generic short one, both
        /// posted to the main thread. IsBusy is a single flag, so with overlapping calls the first
        /// to finish clears it.
        /// </summary>
        public async Task<object> RunSafeAsync(Task<object> task)
        {
            try
            {
                IsBusy = true;
                return await task;
            }
            catch (Exception exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (exception is CustomException e)
                    {
                        ToastNotificationService.LongAlert(e.Message);
                    }
                    else
                    {
                        ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                    }
                });

                return null;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
