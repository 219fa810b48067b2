// Stand-in for Plugin.StoreReview (not served by NuGet): asks for a store review; the phone's review dialog is printed as one line.
using System;
using System.Threading.Tasks;

namespace Plugin.StoreReview
{
    public interface IStoreReview
    {
        Task RequestReview(bool testMode);
    }

    public static class CrossStoreReview
    {
        public static IStoreReview Current { get; } = new StoreReviewImplementation();

        private sealed class StoreReviewImplementation : IStoreReview
        {
            public Task RequestReview(bool testMode)
            {
                Console.WriteLine(testMode ? "[open] store review (test)" : "[open] store review");
                return Task.CompletedTask;
            }
        }
    }
}
