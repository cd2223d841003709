using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Launcher.Services;

/// <summary>
/// The requests that the services make to the patch server.
/// </summary>
internal static class HttpJson
{
    public static readonly HttpClient Client = new();

    public static async Task<T> GetAsync<T>(string url)
        => await Client.GetFromJsonAsync<T>(url, JsonSerializerOptions.Web)
           ?? throw new InvalidDataException($"Empty document: {url}");

    /// <summary>
    /// Resolves a link against the document it is in; a blank link stays as it is.
    /// </summary>
    public static string Resolve(string documentUrl, string link)
        => string.IsNullOrWhiteSpace(link) ? link : new Uri(new Uri(documentUrl), link).AbsoluteUri;
}
