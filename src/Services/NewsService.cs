using System;
using System.Threading.Tasks;
using Launcher.Models;

namespace Launcher.Services;

public sealed class NewsService
{
    /// <summary>
    /// The server's announcement, or null when newsUrl is blank or the request fails.
    /// </summary>
    public async Task<NewsInfo?> TryGetNewsAsync(LauncherSettings settings)
    {
        if (string.IsNullOrWhiteSpace(settings.NewsUrl))
        {
            return null;
        }

        try
        {
            var news = await HttpJson.GetAsync<NewsInfo>(settings.NewsUrl);
            news.ActionUrl = HttpJson.Resolve(settings.NewsUrl, news.ActionUrl ?? string.Empty);
            return news;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
