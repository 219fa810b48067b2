/*
 * Turns the height and width animations into awaitable tasks. Each method animates the size
 * request from the view's current measured size to a target. It completes a TaskCompletionSource
 * from the animation's finished callback, so callers resume only once the animation ends.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DalvoZo.Core.Helpers
{
    public static class ViewExtensions
    {
        public static async Task<bool> HeightToAsync(this View view, double height, uint duration = 250, Easing easing = null)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();

            // Starts from the measured Height, so a view that has not been laid out yet (Height
            // -1) animates from -1.
            new Animation(
                    callback: x => view.HeightRequest = x,
                    start: view.Height,
                    end: height)
            .Commit(
                owner: view,
                name: "HeightAnimation",
                rate: 10u,
               length: duration,
               easing: easing,
               finished: (_, finished) => taskCompletionSource.SetResult(finished));

            return await taskCompletionSource.Task;
        }

        public static async Task<bool> WidthToAsync(this View view, double width, uint duration = 250, Easing easing = null)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();

            // Starts from the measured Width, so an unmeasured view animates from -1.
            new Animation(
                    callback: x => view.WidthRequest = x,
                    start: view.Width,
                    end: width)
            .Commit(
                owner: view,
                name: "WidthAnimation",
                rate: 10u,
               length: duration,
               easing: easing,
               finished: (_, finished) => taskCompletionSource.SetResult(finished));

            return await taskCompletionSource.Task;
        }
    }
}
