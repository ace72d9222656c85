/*
 * Hashes text as UTF-8 with SHA-256 into lowercase hex and derives an eight-character short form
 * from it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Xact
{
    public class XactHash
    {
        public static string Sha256(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input))).ToLower();

        public static string ShortSha256(string input)
        {
            string sha256 = Sha256(input);
            string shortSha256 = "";
            // Takes the character at index 9*i, that is 0, 9, 18 and so on up to 63, the last of
            // the 64 hex digits.
            for (int i = 0; i < 8; i++) shortSha256 += sha256.Substring((i * 8) + i, 1);
            return shortSha256;
        }
    }
}
