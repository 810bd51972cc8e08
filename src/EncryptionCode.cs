// 数据加密EncryptionCode：存档、CDK、账号名与排行榜文字的加密和解密。
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 数据加密：签到日期、退出时间、CDK、账号名和排行榜文字。同一明文总是得到同一密文（存档里按密文比较），
/// 密文至少24个字符，且不含"#######"。排行榜密文带前缀，没有前缀的文字（还没有人上榜时的空文字）原样读出。
/// </summary>
public static class EncryptionCode
{
    private const string RankPrefix = "RK:";
    /// <summary>
    /// SHA-256 gives a 32-byte key, so this is AES-256. Its first 16 bytes also serve as the IV,
    /// which is why the same text always encrypts to the same result.
    /// </summary>
    private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("江湖存档"));
    private static readonly byte[] rankKey = SHA256.HashData(Encoding.UTF8.GetBytes("江湖排行"));

    public static string Encrypt(string s)
    {
        // PKCS7 always adds padding up to a whole 16-byte block. An empty or 5-byte string becomes
        // 16 bytes, which is 24 Base64 characters; a 16-byte string becomes 32 bytes, which is 44
        // characters.
        return Convert.ToBase64String(Aes(key).EncryptCbc(Encoding.UTF8.GetBytes(s), key.AsSpan(0, 16), PaddingMode.PKCS7));
    }

    public static string Decrypt(string s)
    {
        // Text that is not Base64 throws a FormatException, and text made with the other key
        // usually fails the padding check and throws.
        return Encoding.UTF8.GetString(Aes(key).DecryptCbc(Convert.FromBase64String(s), key.AsSpan(0, 16), PaddingMode.PKCS7));
    }

    public static string EncryptionRank(string s)
    {
        return RankPrefix + Convert.ToBase64String(Aes(rankKey).EncryptCbc(Encoding.UTF8.GetBytes(s), rankKey.AsSpan(0, 16), PaddingMode.PKCS7));
    }

    public static string DecryptionRank(string s)
    {
        // A null value reads as an empty string, and any value without the prefix is returned
        // unchanged.
        if (s == null || !s.StartsWith(RankPrefix))
        {
            return s ?? string.Empty;
        }
        return Encoding.UTF8.GetString(Aes(rankKey).DecryptCbc(Convert.FromBase64String(s.Substring(RankPrefix.Length)), rankKey.AsSpan(0, 16), PaddingMode.PKCS7));
    }

    /// <summary>
    /// Each call creates a new Aes object. Only the key is set; the IV is passed to each EncryptCbc
    /// or DecryptCbc call.
    /// </summary>
    private static System.Security.Cryptography.Aes Aes(byte[] k)
    {
        var aes = System.Security.Cryptography.Aes.Create();
        aes.Key = k;
        return aes;
    }
}
