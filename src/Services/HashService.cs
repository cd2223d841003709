using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Launcher.Services;

public sealed class HashService
{
    /// <summary>
    /// The file's SHA-256 in lowercase hex, as the manifest writes it.
    /// </summary>
    public async Task<string> ComputeSha256Async(string filePath)
    {
        await using var stream = File.OpenRead(filePath);
        return Convert.ToHexStringLower(await SHA256.HashDataAsync(stream));
    }
}
