/*
 * Turns a byte array into a string in a chosen text encoding, and declares two attributes that
 * link any code element to one string or one integer value.
 */
using System;
using System.Text;

namespace Extensions.System
{
    public static class SpecificArrayExtensions
    {
        /// <summary>
        /// Decodes as UTF-16 little-endian. Written as array.ToString(), C# binds to
        /// object.ToString before any extension, so this overload runs only when called as
        /// SpecificArrayExtensions.ToString(array).
        /// </summary>
        public static string ToString(this Byte[] array)
        {
            return Encoding.Unicode.GetString(array);
        }

        public static string ToString(this Byte[] array, StringExtensions.EncodingTypes encoding)
        {
            switch (encoding)
            {
                case StringExtensions.EncodingTypes.ASCII:
                    return Encoding.ASCII.GetString(array);
                case StringExtensions.EncodingTypes.UTF8:
                    return Encoding.UTF8.GetString(array);
                case StringExtensions.EncodingTypes.UTF16:
                    return Encoding.Unicode.GetString(array);
                // Any enum value other than the three listed throws.
                default:
                    throw new InvalidOperationException("The encoding type is not valid.");
            }
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class LinkedStringAttribute : Attribute
    {
        private string value;

        public LinkedStringAttribute(string value)
        {
            this.value = value;
        }

        public string Value { get { return value; } }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class LinkedIntegerAttribute : Attribute
    {
        private int value;

        public LinkedIntegerAttribute(int value)
        {
            this.value = value;
        }

        public int Value { get { return value; } }
    }
}
