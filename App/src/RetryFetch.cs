using System;
using System.Net.Http;
using System.Threading.Tasks;

/// <summary>
/// GETs text with retries the way RemoteConfig.FetchConfigAsync does: each attempt may take up to
/// the timeout, and the pause after attempt n is 350 ms × n.
/// </summary>
public static class RetryFetch
{
    /// <summary>
    /// Never throws: an error status, a failed request or a body that KeepJson turns blank counts as a
    /// failed attempt, and null is returned when every attempt fails.
    /// </summary>
    public static async Task<string?> GetStringAsync(string url, int attempts, int timeoutSeconds)
    {
        using (var client = new HttpClient())
        {
            client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
            for (var attempt = 1; attempt <= attempts; attempt++)
            {
                try
                {
                    // A relative address resolves against the program's base address, as RemoteConfig's does.
                    using (var response = await client.GetAsync(UrlBuilder.Resolve(url)).ConfigureAwait(false))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var json = KeepJson(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                            if (!string.IsNullOrWhiteSpace(json))
                            {
                                return json;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Handled like an error status: the next attempt follows the pause below.
                }
                if (attempt < attempts)
                {
                    await Task.Delay(350 * attempt).ConfigureAwait(false);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps a body only when, trimmed, it starts as a JSON object or array. Anything else, such as
    /// an HTML page served with a success status, becomes empty, which callers retry as a blank
    /// reply.
    /// </summary>
    public static string KeepJson(string body)
    {
        var text = body.Trim();
        return text.StartsWith('{') || text.StartsWith('[') ? text : string.Empty;
    }
}
