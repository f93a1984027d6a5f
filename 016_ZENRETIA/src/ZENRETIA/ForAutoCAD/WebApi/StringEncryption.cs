/*
 * Protects setting strings with the Windows data protection API for the current user and
 * Base64-encodes the result. Decrypt reverses Encrypt, and null or empty input gives an empty
 * string both ways.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ZENRETIA.ForAutoCAD.WebApi;

/// <summary>
/// Keeps secrets in the settings encrypted for the current user.
/// </summary>
public static class StringEncryption
{
    public static string Encrypt(this string value)
        => string.IsNullOrEmpty(value) ? string.Empty
        : Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser));

    public static string Decrypt(this string value)
        => string.IsNullOrEmpty(value) ? string.Empty
        : Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser));
}
