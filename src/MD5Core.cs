using System;
using System.Security.Cryptography;

/// <summary>
/// Hashes the device identity for MainPage.
/// </summary>
public static class MD5Core
{
    /// <summary>
    /// The MD5 digest of the input as a hex string.
    /// </summary>
    public static string GetHashString(byte[] input)
    {
        return Convert.ToHexString(MD5.HashData(input));
    }
}
