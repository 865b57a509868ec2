/*
 * Converts between .NET values and byte-level forms: code page 1252 text, hexadecimal strings, and
 * packed BCD. In packed BCD each byte holds two decimal digits, and the low nibble of the last
 * byte is the sign: 0x0D means negative, and any other value is read as positive. The encoders
 * write 0x0C for positive values. Dates and times are read as packed integers from 5-byte fields,
 * and the encoders fill a caller-supplied buffer from the right. The class keeps no state apart
 * from two read-only lookup tables.
 */
using System;

namespace LansaTra.AccpacAPI
{
    public class Utility
    {
        /// <summary>
        /// Code page 1252 is single-byte, so the byte array has one entry per character.
        /// </summary>
        public static Byte[] StringToBytes(String str)
        {
            return System.Text.Encoding.GetEncoding(1252).GetBytes(str);
        }

        public static String BytesToString(Byte[] bytes)
        {
            return System.Text.Encoding.GetEncoding(1252).GetString(bytes);
        }

        public static String BytesToString(Byte[] bytes, int offset, int len)
        {
            return System.Text.Encoding.GetEncoding(1252).GetString(bytes, offset, len);
        }

        /// <summary>
        /// Writes two uppercase hex digits for each of len bytes starting at offset, so {0x0A,
        /// 0xFF} gives "0AFF". The capacity uses the whole array length only as a size hint.
        /// </summary>
        public static String BytesToHexString(Byte[] bytes, int offset, int len)
        {
            var sb = new System.Text.StringBuilder(bytes.Length * 2);
            for (int i = 0; i < len; i++)
            {
                sb.Append(bytes[offset + i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the string as consecutive digit pairs, so its length must be even; with an odd
        /// length the final Substring runs past the end and throws.
        /// </summary>
        public static Byte[] HexStringToBytes(String s)
        {
            int nchars = s.Length;
            byte[] ret = new byte[nchars / 2];
            for (int i = 0; i < nchars; i += 2)
            {
                ret[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            }
            return ret;
        }

        /// <summary>
        /// Powers of ten indexed by the number of decimal places, from 0 to 10. A dec above 10
        /// indexes past the end.
        /// </summary>
        static readonly Decimal[] _scaleFactors = new Decimal[] {
			1,
			10,
			100,
			1000,
			10000,
			100000,
			1000000,
			10000000,
			100000000,
			1000000000,
			10000000000
		};

        /// <summary>
        /// Packed zero for the longest supported field, 10 bytes: every digit is zero and the sign
        /// nibble is positive. Shorter fields copy only its last len bytes.
        /// </summary>
        static readonly Byte[] _bcdZero = new Byte[] {
			0x00,
			0x00,
			0x00,
			0x00,
			0x00,
			0x00,
			0x00,
			0x00,
			0x00,
			0x0C
		};

        /// <summary>
        /// Each byte adds two digits, except the last, which adds one digit and then its sign
        /// nibble. For example, 0x12 0x34 0x5C with dec 2 builds 12, then 1234, then 12345. The
        /// sign C leaves it positive, and dividing by 100 gives 123.45.
        /// </summary>
        public static Decimal bcdToDecimal(Byte[] bcd, int offset, int len, int dec)
        {
            long tmp = 0;
            int i;
            // Leading zero bytes add nothing, so they are skipped. If every byte is zero, i
            // reaches len and the result is 0.
            for (i = 0; i < len && bcd[offset + i] == 0; i++)
            {
            }
            while (i < len)
            {
                tmp *= 10;
                tmp += (bcd[offset + i] >> 4);
                if (i == len - 1)
                {
                    if ((bcd[offset + i] & 0x0F) == 0x0D)
                    {
                        tmp *= -1;
                    }
                }
                else
                {
                    tmp *= 10;
                    tmp += (bcd[offset + i] & 0x0F);
                }
                i++;
            }
            var ret = (decimal)tmp;
            // Dividing by the scale factor moves the decimal point left by dec places; dec of 0 or
            // less leaves the integer unchanged.
            if (dec > 0)
            {
                ret /= _scaleFactors[dec];
            }
            return ret;
        }

        /// <summary>
        /// Uses the same digit walk as bcdToDecimal, but accumulates into an int with no decimal
        /// scaling.
        /// </summary>
        public static Int32 bcdToInt32(Byte[] bcd, int offset, int len)
        {
            int tmp = 0;
            int i;
            for (i = 0; i < len && bcd[offset + i] == 0; i++) ;
            while (i < len)
            {
                tmp *= 10;
                tmp += (bcd[offset + i] >> 4);
                if (i == len - 1)
                {
                    if ((bcd[offset + i] & 0x0F) == 0x0D)
                    {
                        tmp *= -1;
                    }
                }
                else
                {
                    tmp *= 10;
                    tmp += (bcd[offset + i] & 0x0F);
                }
                i++;
            }
            return tmp;
        }

        /// <summary>
        /// Uses the same digit walk as bcdToDecimal, but accumulates into a long with no decimal
        /// scaling.
        /// </summary>
        public static Int64 bcdToInt64(Byte[] bcd, int offset, int len)
        {
            long tmp = 0;
            int i;
            for (i = 0; i < len && bcd[offset + i] == 0; i++) ;
            while (i < len)
            {
                tmp *= 10;
                tmp += (bcd[offset + i] >> 4);
                if (i == len - 1)
                {
                    if ((bcd[offset + i] & 0x0F) == 0x0D)
                    {
                        tmp *= -1;
                    }
                }
                else
                {
                    tmp *= 10;
                    tmp += (bcd[offset + i] & 0x0F);
                }
                i++;
            }
            return tmp;
        }

        /// <summary>
        /// The 5-byte field holds nine digits read as yyyymmdd. Zero means no date and returns
        /// null. Out-of-range month or day values make the DateTime constructor throw.
        /// </summary>
        public static DateTime? bcdToDate(Byte[] bcd, int offset)
        {
            int tmp = bcdToInt32(bcd, offset, 5);
            if (tmp == 0)
            {
                return null;
            }
            else
            {
                int yr = tmp / 10000;
                int mo = (tmp % 10000) / 100;
                int da = (tmp % 100);

                return new DateTime(yr, mo, da);
            }
        }

        /// <summary>
        /// The digits are read as hhmmss followed by hundredths, and the hundredths are multiplied
        /// by 10 into milliseconds, so 50 becomes 500 ms. The date part comes from the current
        /// local date, so only the time of day carries meaning.
        /// </summary>
        public static DateTime? bcdToTime(Byte[] bcd, int offset)
        {
            int tmp = bcdToInt32(bcd, offset, 5);
            if (tmp == 0)
            {
                return null;
            }
            else
            {
                int hr = tmp / 1000000;
                int mn = (tmp % 1000000) / 10000;
                int se = (tmp % 10000) / 100;
                int ms = (tmp % 100);

                DateTime now = DateTime.Now;
                return new DateTime(now.Year, now.Month, now.Day, hr, mn, se, ms * 10);
            }
        }

        /// <summary>
        /// Formats as zero-padded year-month-day, or the literal "NULL" when there is no value.
        /// </summary>
        public static String dateToString(DateTime? date)
        {
            string str = "NULL";
            if (date != null)
            {
                str = "" + date.Value.Year.ToString("0000") + "-" + date.Value.Month.ToString("00")
                    + "-" + date.Value.Day.ToString("00");
            }
            return str;
        }

        /// <summary>
        /// Formats as zero-padded hours:minutes:seconds.milliseconds, or "NULL" when there is no
        /// value.
        /// </summary>
        public static String timeToString(DateTime? time)
        {
            string str = "NULL";
            if (time != null)
            {
                str = "" + time.Value.Hour.ToString("00") + ":" + time.Value.Minute.ToString("00")
                    + ":" + time.Value.Second.ToString("00") + "." + time.Value.Millisecond.ToString("000");
            }
            return str;
        }

        /// <summary>
        /// A field of len bytes holds 2*len-1 digits plus the sign. For example, 123.45 with dec 2
        /// and len 3 scales to 12345. The loop writes 0x5C into the last byte, then 0x34, then
        /// 0x12. Decimal.ToInt64 drops any fraction digits beyond dec, truncating toward zero.
        /// </summary>
        public static void decimalToBcd(decimal dval, Byte[] buff, int offset, int len, int dec)
        {
            if (len > 10)
            {
                throw new ArgumentException("bcd len cannot be greater than 10");
            }
            if (dval == 0)
            {
                // Zero skips the digit loop and takes the right-aligned tail of the packed zero,
                // so the output carries a positive sign.
                Buffer.BlockCopy(_bcdZero, 10 - len, buff, offset, len);
            }
            else
            {
                Byte b;
                long tmp;

                if (dec > 0)
                {
                    dval *= _scaleFactors[dec];
                }

                tmp = Decimal.ToInt64(dval);
                bool negative = tmp < 0;
                if (negative)
                {
                    tmp *= -1;
                }
                // The loop works from the right end of the field. The first pass packs the lowest
                // digit with the sign, and each later pass packs the next two digits.
                for (int i = 0; i < len; i++)
                {
                    if (i == 0)
                    {
                        b = (Byte)(((tmp % 10) << 4) | (negative ? 0x0D : 0x0C));
                        tmp /= 10;
                    }
                    else
                    {
                        b = (Byte)((((tmp % 100) / 10) << 4) | ((tmp % 100) % 10));
                        tmp /= 100;
                    }
                    buff[offset + len - i - 1] = b;
                }
                // Digits left over after len bytes mean the value did not fit. The buffer has
                // already been written when this throws.
                if (tmp != 0)
                {
                    throw new OverflowException("value is too large for size of bcd specified");
                }
            }
        }

        /// <summary>
        /// Uses the same packing as decimalToBcd for an int, with no decimal scaling. Its length
        /// limit, zero case and overflow check behave the same way.
        /// </summary>
        public static void Int32ToBcd(int val, Byte[] buff, int offset, int len)
        {
            if (len > 10)
            {
                throw new ArgumentException("bcd len cannot be greater than 10");
            }
            if (val == 0)
            {
                Buffer.BlockCopy(_bcdZero, 10 - len, buff, offset, len);
            }
            else
            {
                Byte b;
                bool negative = val < 0;
                if (negative)
                {
                    val *= -1;
                }
                for (int i = 0; i < len; i++)
                {
                    if (i == 0)
                    {
                        b = (Byte)(((val % 10) << 4) | (negative ? 0x0D : 0x0C));
                        val /= 10;
                    }
                    else
                    {
                        b = (Byte)((((val % 100) / 10) << 4) | ((val % 100) % 10));
                        val /= 100;
                    }
                    buff[offset + len - i - 1] = b;
                }
                if (val != 0)
                {
                    throw new OverflowException("value is too large for size of bcd specified");
                }
            }
        }
    }
}
