/*
 * Checks Utility's conversions between packed BCD bytes and decimals, integers, dates and times,
 * and its hex and single-byte code page conversions. Each BCD call takes a buffer, an offset and a
 * length in bytes, plus a scale for decimals. Values or sizes out of range throw, and a zero date
 * or time reads as null.
 */
using System;
using Xunit;

namespace LansaTra.AccpacAPI.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void DecimalToAndFromPackedBcd()
        {
            byte[] b = new byte[4];
            Utility.decimalToBcd(-12.345m, b, 1, 3, 2);
            Assert.Equal(new byte[] { 0x00, 0x01, 0x23, 0x4D }, b);
            // Written at two decimals, -12.345 reads back as -12.34: the third decimal is dropped,
            // not rounded. Byte 0, outside the field, stays 0.
            Assert.Equal(-12.34m, Utility.bcdToDecimal(b, 1, 3, 2));

            Utility.decimalToBcd(0m, b, 0, 4, 2);
            Assert.Equal(new byte[] { 0x00, 0x00, 0x00, 0x0C }, b);
            Assert.Equal(0m, Utility.bcdToDecimal(b, 0, 4, 2));

            // At one decimal, 1000 becomes the five digits 10000, more than a two-byte field
            // holds.
            Assert.Throws<OverflowException>(() => Utility.decimalToBcd(1000m, b, 0, 2, 1));
            // An 11-byte field is refused outright, while the 10-byte field below works.
            Assert.Throws<ArgumentException>(() => Utility.decimalToBcd(1m, new byte[11], 0, 11, 0));
        }

        [Fact]
        public void IntegersToAndFromPackedBcd()
        {
            byte[] b = new byte[10];
            Utility.Int32ToBcd(-2147483647, b, 0, 6);
            Assert.Equal(-2147483647, Utility.bcdToInt32(b, 0, 6));
            Utility.Int32ToBcd(0, b, 0, 6);
            Assert.Equal(0, Utility.bcdToInt32(b, 0, 6));
            // The four digits of -1000 do not fit a two-byte field.
            Assert.Throws<OverflowException>(() => Utility.Int32ToBcd(-1000, b, 0, 2));

            // A value written by decimalToBcd at scale 0 reads back as a long, beyond Int32's
            // range.
            Utility.decimalToBcd(-123456789012345678m, b, 0, 10, 0);
            Assert.Equal(-123456789012345678L, Utility.bcdToInt64(b, 0, 10));
        }

        [Fact]
        public void DatesAndTimesFromPackedBcd()
        {
            byte[] b = new byte[5];
            // A date is stored as the integer year, month and day in five bytes, so this leap day
            // is accepted.
            Utility.Int32ToBcd(20240229, b, 0, 5);
            Assert.Equal(new DateTime(2024, 2, 29), Utility.bcdToDate(b, 0));
            Assert.Equal("2024-02-29", Utility.dateToString(Utility.bcdToDate(b, 0)));

            // A time is hhmmss plus hundredths: 13045678 reads as 13:04:56.78, carried on today's
            // date.
            Utility.Int32ToBcd(13045678, b, 0, 5);
            DateTime? time = Utility.bcdToTime(b, 0);
            Assert.Equal(DateTime.Today, time.Value.Date);
            Assert.Equal("13:04:56.780", Utility.timeToString(time));

            Utility.Int32ToBcd(0, b, 0, 5);
            Assert.Null(Utility.bcdToDate(b, 0));
            Assert.Null(Utility.bcdToTime(b, 0));
            // A null date prints as "NULL".
            Assert.Equal("NULL", Utility.dateToString(null));

            // Month 13 makes bcdToDate throw rather than return null.
            Utility.Int32ToBcd(20241301, b, 0, 5);
            Assert.Throws<ArgumentOutOfRangeException>(() => Utility.bcdToDate(b, 0));
        }

        [Fact]
        public void HexAndCodePage()
        {
            // Offset 1 and length 2 skip the first byte; digits come out in upper case.
            Assert.Equal("0AFF", Utility.BytesToHexString(new byte[] { 0x01, 0x0A, 0xFF }, 1, 2));
            // Lower-case hex is accepted too.
            Assert.Equal(new byte[] { 0x0A, 0xFF }, Utility.HexStringToBytes("0aFF"));

            byte[] ansi = Utility.StringToBytes("Café€");
            // Five characters give five bytes, the euro sign included, in the single-byte code
            // page.
            Assert.Equal(new byte[] { 0x43, 0x61, 0x66, 0xE9, 0x80 }, ansi);
            Assert.Equal("Café€", Utility.BytesToString(ansi));
            Assert.Equal("fé", Utility.BytesToString(ansi, 2, 2));
        }
    }
}
