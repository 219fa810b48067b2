/*
 * Subscribes an email address to the newsletter or unsubscribes it.
 */
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.Newsletter
{
    public interface INewsletterService
    {
        Task SubscribeToNewsletterAsync(string email);
        Task UnsubscribeFromNewsletterAsync(string email);
    }
}
