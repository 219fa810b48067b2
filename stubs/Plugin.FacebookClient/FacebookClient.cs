// Stand-in for Plugin.FacebookClient (not served by NuGet): Facebook sign-in and link sharing. A sign-in completes only for the identity in DALVOZO_FACEBOOK_IDENTITY ("email;name;id", name and id optional; the user cancels otherwise).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Plugin.FacebookClient
{
    public enum FacebookActionStatus { Cancelled, Unauthorized, Completed, Error }

    public class FacebookResponse<T>
    {
        public FacebookResponse(FacebookActionStatus status, T data, string message = null)
        {
            Status = status;
            Data = data;
            Message = message;
        }

        public FacebookActionStatus Status { get; }

        public T Data { get; }

        public string Message { get; }
    }

    public class FacebookShareLinkContent
    {
        public FacebookShareLinkContent(string quote, Uri url)
        {
            Quote = quote;
            ContentLink = url;
        }

        public string Quote { get; }

        public Uri ContentLink { get; }
    }

    public interface IFacebookClient
    {
        string ActiveToken { get; }
        Task<FacebookResponse<bool>> LoginAsync(string[] permissions);
        Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions);
        Task<FacebookResponse<bool>> ShareAsync(FacebookShareLinkContent content);
        void Logout();
    }

    public static class CrossFacebookClient
    {
        public static IFacebookClient Current { get; } = new FacebookClientImplementation();

        private sealed class FacebookClientImplementation : IFacebookClient
        {
            private Dictionary<string, string> user;

            public string ActiveToken { get; private set; }

            /// <summary>
            /// This stub ignores permissions and shows no sign-in screen, unlike the library, which
            /// asks Facebook for those permissions through its login dialog.
            /// </summary>
            public Task<FacebookResponse<bool>> LoginAsync(string[] permissions)
            {
                string[] identity = (Environment.GetEnvironmentVariable("DALVOZO_FACEBOOK_IDENTITY") ?? string.Empty).Split(';').Select(p => p.Trim()).ToArray();
                if (identity[0].Length == 0)
                {
                    Logout();
                    return Task.FromResult(new FacebookResponse<bool>(FacebookActionStatus.Cancelled, false, "User cancelled the sign-in"));
                }

                string email = identity[0];
                string name = identity.Length > 1 && identity[1].Length > 0 ? identity[1] : email.Split('@')[0];
                string id = identity.Length > 2 && identity[2].Length > 0
                    ? identity[2]
                    : (BitConverter.ToUInt64(SHA256.HashData(Encoding.UTF8.GetBytes(email)), 0) % 1_000_000_000_000_000UL).ToString();
                user = new Dictionary<string, string>
                {
                    ["id"] = id, ["email"] = email, ["name"] = name, ["first_name"] = name.Split(' ')[0]
                };
                ActiveToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
                return Task.FromResult(new FacebookResponse<bool>(FacebookActionStatus.Completed, true));
            }

            /// <summary>
            /// This stub answers only from the identity kept by LoginAsync and ignores permissions,
            /// whereas the library fetches the fields from Facebook's Graph API.
            /// </summary>
            public Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions)
            {
                if (user == null)
                    return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Unauthorized, null, "Not signed in"));

                var data = fields.Where(user.ContainsKey).ToDictionary(f => f, f => user[f]);
                return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Completed, JsonSerializer.Serialize(data)));
            }

            /// <summary>
            /// This stub always reports Completed after printing one line, while the library opens
            /// Facebook's share dialog, where the user may cancel.
            /// </summary>
            public Task<FacebookResponse<bool>> ShareAsync(FacebookShareLinkContent content)
            {
                Console.WriteLine($"[open] share facebook {content.ContentLink} | {content.Quote}");
                return Task.FromResult(new FacebookResponse<bool>(FacebookActionStatus.Completed, true));
            }

            public void Logout()
            {
                user = null;
                ActiveToken = null;
            }
        }
    }
}
