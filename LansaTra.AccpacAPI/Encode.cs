using System;
using System.Globalization;
using System.Text;

namespace LansaTra.AccpacAPI
{
    /// <summary>
    /// Converts between strings and the ANSI bytes that the native API keeps in its fixed-width
    /// fields. The ANSI code page of the current culture is single-byte for western languages, so
    /// one character gives one byte and field widths line up.
    /// </summary>
    public static class Encode
    {
        private static Encoding AnsiEncoding
        {
            get
            {
                return Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
            }
        }

        public static byte[] StringToMultiByte(string value)
        {
            return Encode.AnsiEncoding.GetBytes(value);
        }

        public static string MultiByteToString(byte[] value)
        {
            return Encode.AnsiEncoding.GetString(value);
        }
    }
}
