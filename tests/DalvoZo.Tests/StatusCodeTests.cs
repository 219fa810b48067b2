/*
 * Records each request as "method path body" and answers the token path with a fixed guest token
 * and every other path with the status held in status. The test swaps DALVOZO_API_URL to this
 * listener, resolves ICommonService from the app's container and calls SetLanguageAsync twice:
 * with OK it must reach the server, with BadRequest it must throw the generic CustomException. The
 * finally puts back the URL and the stored keys.
 */
using System.Net;
using DalvoZo.Core;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Infrastructure;
using DalvoZo.Core.Services.Common;
using Xamarin.Essentials;
using Xunit;

namespace DalvoZo.Tests;

/// <summary>A Core service against a small loopback server that answers with the status a test sets.
/// It runs beside the started app (whose platform and container it uses), so it is in the "shop" collection.</summary>
[Collection("shop")]
public class StatusCodeTests
{
    [Fact]
    public async Task ServiceHandlesOkAndOtherCodes()
    {
        var port = Shop.FreePort();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var status = HttpStatusCode.OK;
        var requests = new List<string>();
        // Discarded background loop serving one request at a time until the listener stops.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                // The handler runs on a pool thread while the test reads the list.
                lock (requests)
                    requests.Add($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {body}");
                // The token request always gets 200, so only the call under test sees the chosen
                // status.
                var isAuthentication = context.Request.Url.AbsolutePath.EndsWith("GetAdvancedToken");
                context.Response.StatusCode = isAuthentication ? 200 : (int)status;
                var json = isAuthentication
                    ? "{\"customer_id\":31,\"token\":\"guest-31\",\"current_customer_currency_formatting\":\"0.00 lei\"}"
                    : "{}";
                await context.Response.OutputStream.WriteAsync(System.Text.Encoding.UTF8.GetBytes(json));
                context.Response.Close();
            }
        });
        var apiUrl = Environment.GetEnvironmentVariable("DALVOZO_API_URL");
        var stored = new Dictionary<string, string>();
        // These keys are saved and written back in finally, so whatever the calls store there does
        // not carry into other tests on the shared app.
        foreach (var key in new[] { Defaults.EmailKey, Defaults.TokenKey, Defaults.CustomerIdKey, Defaults.AdministratorTokenKey })
            stored[key] = await SecureStorage.GetAsync(key);
        Environment.SetEnvironmentVariable("DALVOZO_API_URL", $"http://127.0.0.1:{port}/");
        try
        {
            var commonService = DependencyInjection.Resolve<ICommonService>();

            await commonService.SetLanguageAsync(2);
            Assert.Contains(requests, r => r.StartsWith("POST /api-frontend/Common/SetLanguage/2"));

            // The closure reads status on each request, so the next call gets 400.
            status = HttpStatusCode.BadRequest;
            var error = await Assert.ThrowsAsync<CustomException>(() => commonService.SetLanguageAsync(2));
            Assert.Equal(Defaults.GenericErrorMessage, error.Message);
        }
        finally
        {
            Environment.SetEnvironmentVariable("DALVOZO_API_URL", apiUrl);
            listener.Stop();
            foreach (var pair in stored)
                await SecureStorage.SetAsync(pair.Key, pair.Value ?? "");
        }
    }
}
