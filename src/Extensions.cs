namespace Extensions.System
{
    public static class StringExtensions
    {
        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 bytes, used as the cache file name of a bundle uri.
        /// </summary>
        public static string MD5AsString(this string text)
        {
            byte[] hash = global::System.Security.Cryptography.MD5.HashData(global::System.Text.Encoding.UTF8.GetBytes(text));
            return global::System.Convert.ToHexStringLower(hash);
        }
    }
}

// The framework's System.Tuple serves the callers; a type named Tuple here would clash with it.
namespace Extensions.Tuple
{
}
