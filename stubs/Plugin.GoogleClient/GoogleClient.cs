// Stand-in for Plugin.GoogleClient (not served by NuGet): Google sign-in. A sign-in completes only for the identity in DALVOZO_GOOGLE_IDENTITY ("email;name;id", name and id optional; the user cancels otherwise).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Plugin.GoogleClient
{
    public enum GoogleActionStatus { Canceled, Unauthorized, Completed, Error }

    public class GoogleUser
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string GivenName { get; set; }

        public string Email { get; set; }
    }

    public class GoogleResponse<T>
    {
        public GoogleResponse(GoogleActionStatus status, T data, string message = null)
        {
            Status = status;
            Data = data;
            Message = message;
        }

        public GoogleActionStatus Status { get; }

        public T Data { get; }

        public string Message { get; }
    }

    public interface IGoogleClientManager
    {
        string AccessToken { get; }
        Task<GoogleResponse<GoogleUser>> LoginAsync();
        void Logout();
    }

    public static class CrossGoogleClient
    {
        public static IGoogleClientManager Current { get; } = new GoogleClientManager();

        private sealed class GoogleClientManager : IGoogleClientManager
        {
            public string AccessToken { get; private set; }

            /// <summary>
            /// No sign-in screen appears in this stub, unlike the library, which shows Google's
            /// account picker.
            /// </summary>
            public Task<GoogleResponse<GoogleUser>> LoginAsync()
            {
                string[] identity = (Environment.GetEnvironmentVariable("DALVOZO_GOOGLE_IDENTITY") ?? string.Empty).Split(';').Select(p => p.Trim()).ToArray();
                if (identity[0].Length == 0)
                {
                    Logout();
                    return Task.FromResult(new GoogleResponse<GoogleUser>(GoogleActionStatus.Canceled, null, "User cancelled the sign-in"));
                }

                string email = identity[0];
                string name = identity.Length > 1 && identity[1].Length > 0 ? identity[1] : email.Split('@')[0];
                var user = new GoogleUser
                {
                    Email = email,
                    Name = name,
                    GivenName = name.Split(' ')[0],
                    Id = identity.Length > 2 && identity[2].Length > 0
                        ? identity[2]
                        : (BitConverter.ToUInt64(SHA256.HashData(Encoding.UTF8.GetBytes(email)), 0) % 1_000_000_000_000_000_000UL).ToString()
                };
                AccessToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
                return Task.FromResult(new GoogleResponse<GoogleUser>(GoogleActionStatus.Completed, user));
            }

            /// <summary>
            /// This stub only forgets the token, while the library also signs the user out of the
            /// Google client.
            /// </summary>
            public void Logout() => AccessToken = null;
        }
    }
}
