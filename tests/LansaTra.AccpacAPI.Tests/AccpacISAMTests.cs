/*
 * Builds a fresh ISAM file for each test, with four 16-byte records written out of key order, and
 * drives AccpacISAM over it. The reader opens the file, then either browses (Browse, repeated
 * Fetch until end of file, EndBrowse) or calls Get with an exact key, and finally closes it. The
 * reader is built with key offset 2 and length 6 to match the header. Calls made in the wrong
 * state, such as on a file that is not open, are expected to throw ApplicationException. Dispose
 * deletes the file.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace LansaTra.AccpacAPI.Tests
{
    /// <summary>
    /// Writes an ISAM file in the stand-in's format: a header line "A4WISAM reclen keyoffset
    /// keylength" and fixed-length records, here 16 bytes with a 6 byte key at offset 2 and a
    /// packed amount at offset 10.
    /// </summary>
    public class AccpacISAMTests : IDisposable
    {
        /// <summary>
        /// A random name keeps test instances from sharing a file.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "isamtest-" + Guid.NewGuid().ToString("N") + ".dat");

        public AccpacISAMTests()
        {
            using (FileStream fs = File.Create(this.file))
            {
                byte[] header = Encoding.ASCII.GetBytes("A4WISAM 16 2 6\n");
                fs.Write(header, 0, header.Length);
                // Out of key order on purpose.
                foreach (string key in new[] { "C00003", "A00001", "D00004", "B00002" })
                {
                    byte[] rec = new byte[16];
                    // "R:", the six-character key and two spaces make ten bytes, so the key sits
                    // at offset 2 and bytes 10 to 15 are left for the amount.
                    Utility.StringToBytes("R:" + key + "  ").CopyTo(rec, 0);
                    // The amount is the key's number times -100; for example, D00004 gives -400.
                    Utility.Int32ToBcd(Int32.Parse(key.Substring(1)) * -100, rec, 10, 6);
                    fs.Write(rec, 0, rec.Length);
                }
            }
        }

        public void Dispose()
        {
            File.Delete(this.file);
        }

        private static string Key(AccpacISAM isam)
        {
            // Reads the key field of the current record.
            return Utility.BytesToString(isam.dataValue, 2, 6);
        }

        /// <summary>
        /// Returns the keys met, in order and space-separated, or "" when the browse finds none.
        /// </summary>
        private string BrowseAll(int direction, string startingKey)
        {
            AccpacISAM isam = new AccpacISAM(2, 6);
            Assert.Equal(0, isam.Open(this.file, AccpacISAM.MODE_SHARED));
            Assert.Equal(0, isam.Browse(direction, startingKey));
            string keys = "";
            int rc;
            // Fetch returns 0 for each record; the first other code ends the loop and must be end
            // of file.
            while ((rc = isam.Fetch()) == 0)
            {
                Assert.Equal(16, isam.dataValue.Length);
                keys += Key(isam) + " ";
            }
            Assert.Equal(AccpacISAM.ISAM_EOF, rc);
            Assert.Equal(0, isam.EndBrowse());
            Assert.Equal(0, isam.Close());
            return keys.TrimEnd();
        }

        [Fact]
        public void BrowsesAscendingAndDescendingFromAStartingKey()
        {
            // A short key starts an ascending browse at the first key not below it, and an empty
            // key starts at the first record. Descending from "C9" begins at C00003, the last key
            // not above it. "E" lies past every key, so nothing is fetched.
            Assert.Equal("B00002 C00003 D00004", BrowseAll(AccpacISAM.DIRECTION_ASCENDING, "B"));
            Assert.Equal("A00001 B00002 C00003 D00004", BrowseAll(AccpacISAM.DIRECTION_ASCENDING, ""));
            Assert.Equal("C00003 B00002 A00001", BrowseAll(AccpacISAM.DIRECTION_DESCENDING, "C9"));
            Assert.Equal("", BrowseAll(AccpacISAM.DIRECTION_ASCENDING, "E"));
        }

        [Fact]
        public void GetsARecordByKey()
        {
            AccpacISAM isam = new AccpacISAM(2, 6);
            Assert.Equal(0, isam.Open(this.file, AccpacISAM.MODE_SHARED));
            Assert.Equal(0, isam.Get("D00004"));
            Assert.Equal("D00004", Key(isam));
            Assert.Equal(-400, Utility.bcdToInt32(isam.dataValue, 10, 6));
            // Get wants the whole key: the five-character "D0000" is not found, although D00004
            // begins with it.
            Assert.Equal(AccpacISAM.ISAM_NOTFOUND, isam.Get("D0000"));
            Assert.Equal(0, isam.Close());
        }

        [Fact]
        public void OpenOfAMissingFileFails()
        {
            AccpacISAM isam = new AccpacISAM(2, 6);
            Assert.Equal(AccpacISAM.ISAM_FILENOTFOUND, isam.Open(this.file + ".missing", AccpacISAM.MODE_SHARED));
            // A failed Open leaves the file closed, so Fetch throws.
            Assert.Throws<ApplicationException>(() => isam.Fetch());
        }

        [Fact]
        public void CallsOnAClosedFileThrow()
        {
            AccpacISAM isam = new AccpacISAM(2, 6);
            Assert.Throws<ApplicationException>(() => isam.Browse(AccpacISAM.DIRECTION_ASCENDING, ""));
            Assert.Equal(0, isam.Open(this.file, AccpacISAM.MODE_SHARED));
            // A second Open on an open file throws.
            Assert.Throws<ApplicationException>(() => isam.Open(this.file, AccpacISAM.MODE_SHARED));
            // "TOOLONGKEY" has ten characters, more than the six-byte key.
            Assert.Throws<ApplicationException>(() => isam.Browse(AccpacISAM.DIRECTION_ASCENDING, "TOOLONGKEY"));
            Assert.Equal(0, isam.Close());
            Assert.Throws<ApplicationException>(() => isam.Fetch());
            Assert.Throws<ApplicationException>(() => isam.Get("A00001"));
            Assert.Throws<ApplicationException>(() => isam.EndBrowse());
            // Even Close throws once the file is closed.
            Assert.Throws<ApplicationException>(() => isam.Close());
        }
    }
}
