/*
 * Remembers, in a static in-memory list, which product ids should have their review notification
 * skipped. The list is not saved, so it lasts only while the process runs.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Helpers
{
    public static class ReviewNotificationHelper
    {
        public static bool IsIgnoredReviewNotification(int productId) => IgnoredReviewNotificationsProductIds.Contains(productId);

        public static void IgnoreReviewNotification(int productId)
        {
            // The check keeps each id in the list at most once.
            if (!IgnoredReviewNotificationsProductIds.Contains(productId))
                IgnoredReviewNotificationsProductIds.Add(productId);
        }

        static IList<int> IgnoredReviewNotificationsProductIds { get; } =
            new List<int>();
    }
}
