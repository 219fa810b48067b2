/*
 * Shows a customer's reward points as a balance summary plus a paged history that grows when more
 * pages are requested. InitializeAsync reads the currency settings from secure storage, then runs
 * base initialization and the first-page fetch together. FetchDetailsAsync builds
 * CustomerRewardPoints and records the page count. LoadMoreRewardPointsEntriesAsync appends later
 * pages to that same collection. The two methods share currentPage and lastPage, so loading more
 * does nothing until the first fetch has set lastPage and moved currentPage past page one.
 */
using DalvoZo.Core.ApiClient.Services.Customer;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Models.Products;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Account
{
    public sealed class RewardPointsPageViewModel : BaseViewModel
    {
        private readonly ICustomerApiService customerApiService;
        private CustomerRewardPointsModel customerRewardPoints;
        /// <summary>
        /// The next page to request. It starts at 1 and goes up by one after each successful page
        /// fetch.
        /// </summary>
        private int currentPage;
        /// <summary>
        /// The total page count taken from the first response. It stays 0 until FetchDetailsAsync
        /// succeeds, and while it is 0 the load-more command returns at once.
        /// </summary>
        private int lastPage;
        /// <summary>
        /// Set while a load-more request is running, so that a second invocation returns instead of
        /// fetching the same page twice.
        /// </summary>
        private bool isLoading;
        private string currency;
        private CurrencyPosition currencyPosition;

        public RewardPointsPageViewModel(ICustomerApiService customerApiService) : base(true)
        {
            this.customerApiService = customerApiService;
            currentPage = 1;
        }

        public string Currency
        {
            get => currency;
            set
            {
                currency = value;
                OnPropertyChanged(nameof(Currency));
            }
        }

        public CurrencyPosition CurrencyPosition
        {
            get => currencyPosition;
            set
            {
                currencyPosition = value;
                OnPropertyChanged(nameof(CurrencyPosition));
            }
        }

        public CustomerRewardPointsModel CustomerRewardPoints
        {
            get => customerRewardPoints;
            private set
            {
                customerRewardPoints = value;
                OnPropertyChanged(nameof(CustomerRewardPoints));
            }
        }

        #region IAsyncCommand

        public IAsyncCommand LoadMoreRewardPointsEntriesCommand => new AsyncCommand(LoadMoreRewardPointsEntriesAsync);

        #endregion IAsyncCommand

        public override async Task InitializeAsync()
        {
            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);

            // A missing stored value comes back as null, which Convert.ToInt32 turns into 0, so
            // the position falls back to the enum's zero value.
            CurrencyPosition = (CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));

            // Base initialization and the first page fetch run at the same time, and both must
            // finish before initialization completes.
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                FetchDetailsAsync()
            });
        }

        #region Private methods

        private async Task LoadMoreRewardPointsEntriesAsync()
        {
            if (isLoading)
            {
                return;
            }

            // With TotalPages 3, the first fetch leaves currentPage at 2. Loading pages 2 and 3
            // raises it to 4, and the next call stops here.
            if (currentPage > lastPage)
            {
                return;
            }

            isLoading = true;

            var customerRewardPointsModelDto = (await customerApiService.GetCustomerRewardPointsAsync(currentPage)).Item2;

            // This also needs the first page's collection to exist, because new entries are
            // appended to it rather than replacing it. Here currentPage is left unchanged, so a
            // later call retries the same page.
            if (customerRewardPointsModelDto == null || customerRewardPointsModelDto.RewardPoints == null || CustomerRewardPoints?.RewardPoints == null)
            {
                isLoading = false;
                return;
            }

            currentPage++;

            // This restarts at the default date for each page, so the first entry of a page shows
            // its date header. Later entries show it only when their day differs from the entry
            // before.
            DateTime previousItemDate = new DateTime();

            var currentRewardPointsPage = new ObservableRangeCollection<RewardPointsHistoryModel>(customerRewardPointsModelDto.RewardPoints.Select(rp =>
            {
                var model = new RewardPointsHistoryModel
                {
                    Id = rp.Id,
                    Points = rp.Points,
                    PointsText = rp.Points >= 0 ? $"+{rp.Points}" : $"{rp.Points}",
                    PointsBackgroundColor = rp.Points > 0 ? (Color)Application.Current.Resources["SuccessColor"] : (Color)Application.Current.Resources["ErrorColor"],
                    PointsBalance = rp.PointsBalance,
                    CreatedOn = rp.CreatedOn,
                    Message = rp.Message,
                    EndDate = rp.EndDate,
                    EndDateText = rp.EndDate is not null && rp.EndDate < DateTime.Now ? "Expirat la:" : "Expiră la:",
                    ExpiresSoon = rp.EndDate.HasValue ? rp.EndDate.Value.Subtract(DateTime.Now).TotalHours > 0 && rp.EndDate.Value.Subtract(DateTime.Now).TotalHours < 24 : false,
                    IsVisibleDate = previousItemDate != rp.CreatedOn.Date,
                    NoEndDate = rp.Points > 0 && rp.EndDate == null
                };
                // Updated inside the Select, which works because the collection constructor
                // enumerates the projection once, in order.
                previousItemDate = rp.CreatedOn.Date;
                return model;
            }));

            foreach (var rewardPoint in currentRewardPointsPage)
            {
                CustomerRewardPoints.RewardPoints.Add(rewardPoint);
            }

            isLoading = false;
        }

        private async Task FetchDetailsAsync()
        {
            try
            {
                var getCustomerRewardPointsResponse = await customerApiService.GetCustomerRewardPointsAsync(currentPage);
                var rewardPoints = getCustomerRewardPointsResponse.Item2;

                // If the response carries no model, nothing is displayed and lastPage stays 0,
                // though currentPage still advances below.
                if (rewardPoints != default)
                {
                    // Sets the upper bound that LoadMoreRewardPointsEntriesAsync checks before
                    // requesting another page.
                    lastPage = rewardPoints.PagerModel.TotalPages;

                    DateTime previousItemDate = new DateTime();

                    ObservableRangeCollection<RewardPointsHistoryModel> rewardsPoints = new();

                    foreach (var rp in rewardPoints.RewardPoints)
                    {
                        // PointsText adds a plus sign to zero and positive values, but only
                        // positive values get the success colour. ExpiresSoon is true only for an
                        // end date within the next 24 hours, and NoEndDate marks gains that have
                        // no end date.
                        rewardsPoints.Add(new RewardPointsHistoryModel
                        {
                            Id = rp.Id,
                            Points = rp.Points,
                            PointsText = rp.Points >= 0 ? $"+{rp.Points}" : $"{rp.Points}",
                            PointsBackgroundColor = rp.Points > 0 ? (Color)Application.Current.Resources["SuccessColor"] : (Color)Application.Current.Resources["ErrorColor"],
                            PointsBalance = rp.PointsBalance,
                            CreatedOn = rp.CreatedOn,
                            Message = rp.Message,
                            EndDate = rp.EndDate,
                            EndDateText = rp.EndDate is not null && rp.EndDate < DateTime.Now ? "Expirat la:" : "Expiră la:",
                            ExpiresSoon = rp.EndDate.HasValue ? rp.EndDate.Value.Subtract(DateTime.Now).TotalHours > 0 && rp.EndDate.Value.Subtract(DateTime.Now).TotalHours < 24 : false,
                            IsVisibleDate = previousItemDate != rp.CreatedOn.Date,
                            NoEndDate = rp.Points > 0 && rp.EndDate == null
                        });

                        previousItemDate = rp.CreatedOn.Date;
                    }

                    // The money value is split after rounding to two decimals: 12.348 becomes
                    // 12.35, which gives IntegerPart "12" and DecimalPart "35". A value of zero or
                    // less gives no price at all.
                    CustomerRewardPoints = new CustomerRewardPointsModel
                    {
                        RewardPoints = rewardsPoints,
                        RewardPointsAmount = rewardPoints.RewardPointsAmount,
                        RewardPointsAmountValue = rewardPoints.RewardPointsAmountValue > 0 ?
                        new PriceModel
                        {
                            DecimalValue = rewardPoints.RewardPointsAmountValue,
                            IntegerPart = String.Format("{0:0}", Math.Truncate(Math.Round(rewardPoints.RewardPointsAmountValue, 2))),
                            DecimalPart = String.Format("{0:00}", Math.Round((Math.Round(rewardPoints.RewardPointsAmountValue, 2) - Math.Truncate(Math.Round(rewardPoints.RewardPointsAmountValue, 2))) * 100))
                        } : null,
                        RewardPointsBalance = rewardPoints.RewardPointsBalance,
                        MinimumRewardPointsAmount = rewardPoints.MinimumRewardPointsAmount,
                        MinimumRewardPointsBalance = rewardPoints.MinimumRewardPointsBalance
                    };
                }

                // Moves past page one so that load-more continues from page two.
                currentPage++;
            }
            catch (Exception ex)
            {
                // A failure only shows its message as a long toast. CustomerRewardPoints keeps its
                // earlier value (null on first load) and currentPage is not advanced.
                ToastNotificationService.LongAlert(ex.Message);
            }
        }

        #endregion Private methods
    }
}
