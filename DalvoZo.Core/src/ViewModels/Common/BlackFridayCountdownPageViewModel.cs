/*
 * Drives a countdown toward an expiry date read from a server setting. InitializeAsync either
 * resumes from a preset IsStoreClosed state and CounterRemainingTime, or computes the remaining
 * time from the setting and the server clock. In both paths a one-second timer decrements
 * CounterRemainingTime; once it drops below zero, the timer disables the counter, swaps the main
 * page for a loading page and calls App.Instance.SendStart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using DalvoZo.Core.Services.Common;
using DalvoZo.Core.Views.Common;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Common
{
    public sealed class BlackFridayCountdownPageViewModel : BaseViewModel
    {
        private readonly ICommonService commonService;

        public BlackFridayCountdownPageViewModel(ICommonService commonService)
            : base(reactToConnectivityChanges: true)
        {
            this.commonService = commonService;
        }

        private bool isCounterEnabled;
        private bool isStoreClosed;
        public bool IsStoreClosed
        {
            get => isStoreClosed;
            set
            {
                isStoreClosed = value;
                OnPropertyChanged();
            }
        }

        public bool IsCounterEnabled
        {
            get => isCounterEnabled;
            set
            {
                isCounterEnabled = value;
                OnPropertyChanged();
            }
        }


        private TimeSpan counterRemainingTime;
        public TimeSpan CounterRemainingTime
        {
            get => counterRemainingTime;
            set
            {
                counterRemainingTime = value;
                OnPropertyChanged();
            }
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // When the store is already marked closed, nothing is fetched: a timer starts only if
            // a positive remaining time was set beforehand, and the method returns either way.
            if (IsStoreClosed)
            {
                if (CounterRemainingTime > TimeSpan.Zero)
                {
                    // Stopping takes one tick past zero: from 00:00:02 the ticks give 1, 0, then
                    // -1, and only the -1 tick returns false.
                    Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                    {
                        CounterRemainingTime = CounterRemainingTime.Subtract(new TimeSpan(0, 0, 1));
                        if (CounterRemainingTime < TimeSpan.Zero)
                        {
                            IsCounterEnabled = false;
                            Application.Current.MainPage = new LoadingPage();
                            App.Instance.SendStart(); // Stardime ümber

                            return false;
                        }
                        return true;
                    });
                }
                return;
            }


            IDictionary<string, string> settings = await commonService.GetSettingsAsync(new List<string>() { Defaults.BlackFridayCounterExpireDateSettingName });
            DateTime blackFridayCounterExpireDate = default;

            try
            {
                // A missing key or an unparsable value is swallowed and leaves DateTime.MinValue,
                // so the remaining time comes out negative and the counter is disabled.
                blackFridayCounterExpireDate = DateTime.Parse(settings[Defaults.BlackFridayCounterExpireDateSettingName], CultureInfo.InvariantCulture);
            }
            catch
            {

            }


            DateTime? serverTime = await commonService.GetServerTimeAsync();
            // Without a server time, CounterRemainingTime keeps its prior value, which is zero on
            // a fresh instance, so no timer starts.
            if (serverTime != null)
            {
                // For example, an expiry two hours after the local-converted server time gives
                // 02:00:00.
                CounterRemainingTime = blackFridayCounterExpireDate.Subtract(serverTime.Value.ToLocalTime());
                // Exactly zero enables the counter, yet the check below starts no timer for it.
                IsCounterEnabled = CounterRemainingTime >= TimeSpan.Zero;
            }

            if (CounterRemainingTime > TimeSpan.Zero)
            {
                Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                {
                    CounterRemainingTime = CounterRemainingTime.Subtract(new TimeSpan(0, 0, 1));
                    if (CounterRemainingTime < TimeSpan.Zero)
                    {
                        IsCounterEnabled = false;
                        Application.Current.MainPage = new LoadingPage();
                        App.Instance.SendStart(); // Stardime ümber

                        return false;
                    }
                    return true;
                });
            }
        }
    }
}
