using System;
using System.Security.Cryptography;
using System.Text;

namespace Extensions.System
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text encodings that SpecificArrayExtensions.ToString decodes.
        /// </summary>
        public enum EncodingTypes
        {
            ASCII,
            UTF8,
            UTF16
        }

        /// <summary>
        /// Lower-case hexadecimal MD5 of the UTF-8 bytes, 32 characters; fit for a file name.
        /// </summary>
        public static string MD5AsString(this string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder builder = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// The words between runs of white space; empty for a blank string.
        /// </summary>
        public static string[] SplitWords(this string text)
        {
            return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// First letter upper case, the rest lower case: "rOCKY" gives "Rocky".
        /// </summary>
        public static string ToRegularCase(this string text)
        {
            if (text.Length == 0)
            {
                return text;
            }
            return text.Substring(0, 1).ToUpper() + text.Substring(1).ToLower();
        }

        /// <summary>
        /// Turns the escapes \n, \t, \" and \\ written in the text into the characters they stand for.
        /// </summary>
        public static string UnescapeBasic(this string text)
        {
            StringBuilder builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char next = text[i + 1];
                    if (next == 'n' || next == 't' || next == '"' || next == '\\')
                    {
                        builder.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
                        i++;
                        continue;
                    }
                }
                builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
