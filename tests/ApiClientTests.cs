using System.Net;
using System.Text;
using Xunit;

namespace Tests;

// The main window sends the countdown's completion request through ApiClient.
public sealed class ApiClientTests
{
    // A server on this machine answers each request with the next status and body, and keeps the
    // authorization and body it was sent.
    private static (HttpListener Listener, string Url, List<string> Requests) StartServer(params (int Status, string Body)[] replies)
    {
        var (listener, url) = LocalHttp.Listen("/complete/");
        var requests = new List<string>();
        _ = Task.Run(async () =>
        {
            foreach (var (status, body) in replies)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    requests.Add(context.Request.Headers["Authorization"] + " " + await reader.ReadToEndAsync());
                }
                context.Response.StatusCode = status;
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(body));
                context.Response.Close();
            }
        });
        return (listener, url, requests);
    }

    [Fact]
    public async Task CompletionRequestIsTriedAgainWhileTheServerIsBusy()
    {
        var (listener, url, requests) = StartServer((503, ""), (200, "{}"));
        using (listener)
        {
            Assert.Null(await ApiClient.SendAsync(new ApiClient.CompletionRequest { Model = "m", Retry = true, SystemPrompt = "alert", ApiKey = "key", Endpoint = url }));
        }
        Assert.Equal(2, requests.Count);
        Assert.StartsWith("Bearer key {", requests[1]);
        Assert.Contains("\"model\":\"m\"", requests[1]);
        Assert.Contains("\"systemPrompt\":\"alert\"", requests[1]);
        Assert.DoesNotContain("endpoint", requests[1]);
        Assert.DoesNotContain("apiKey", requests[1]);
    }

    [Fact]
    public async Task RefusedRequestIsNotRetriedAndGivesTheServersMessage()
    {
        var (listener, url, requests) = StartServer((400, """{"message": "unknown model"}"""), (200, "{}"));
        using (listener)
        {
            Assert.Equal("unknown model", await ApiClient.SendAsync(new ApiClient.CompletionRequest { Retry = true, Endpoint = url }));
        }
        Assert.Single(requests);
    }
}
