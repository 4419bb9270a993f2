using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;

public static class RequestPolicy2
{
    private static readonly AssemblyName program = typeof(RequestPolicy2).Assembly.GetName();

    /// <summary>
    /// Names the program in the request's User-Agent by its assembly name and version, since
    /// HttpClient sends none of its own.
    /// </summary>
    public static void AddUserAgent(HttpRequestMessage request)
    {
        request.Headers.UserAgent.Add(new ProductInfoHeaderValue(program.Name!, program.Version?.ToString()));
    }
}
