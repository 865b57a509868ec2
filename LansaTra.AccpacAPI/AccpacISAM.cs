using System;
using System.Text;
using System.Runtime.InteropServices;

namespace LansaTra.AccpacAPI
{
    /// <summary>
    /// Wraps the native ISAM calls in a4wapi.dll around one file handle and one 10 KB record
    /// buffer. Browse and Get write a space-padded key into that buffer at _keyOffset before
    /// calling native code. A successful Get or Fetch copies the returned number of bytes into
    /// dataValue. A caller opens a file, then either does a single Get, or Browse followed by
    /// repeated Fetch until a non-zero code, then EndBrowse, and finally Close. Native codes are
    /// returned as they are, to compare with the ISAM_ constants. Calls made in the wrong open
    /// state throw ApplicationException.
    /// </summary>
    public class AccpacISAM
    {
        public const int MODE_SHARED = 0;
        // Records are retrieved in ascending key order.
        public const int DIRECTION_ASCENDING = 1;
        // Records are retrieved in descending key order.
        public const int DIRECTION_DESCENDING = -1;
        // Primary key if we ever need an explicit name for it!
        public const ushort KEYNO_0 = 0;

        public const int ISAM_FILENOTFOUND = 23;
        public const int ISAM_NOTFOUND = 28;
        public const int ISAM_EOF = 29;

        [DllImport("a4wapi.dll", CharSet = CharSet.Ansi)]  extern static int isamOpen(string filename, int mode, ref int handle);
        [DllImport("a4wapi.dll", CharSet = CharSet.Ansi)]  extern static int isamClose(int handle);
        [DllImport("a4wapi.dll", CharSet = CharSet.Ansi)]  unsafe extern static int isamBrowse(int handle, byte* rec, ushort keyno, int direction);
        [DllImport("a4wapi.dll", CharSet = CharSet.Ansi)]  unsafe extern static int isamFetch(int handle, byte* rec, ref ushort len, ref uint recno, ushort lockrec);
        [DllImport("a4wapi.dll", CharSet = CharSet.Ansi)]  extern static int isamEndBrowse(int handle);
        [DllImport("a4wapi.dll", CharSet = CharSet.Ansi)]  unsafe extern static int isamGet(int handle, byte* rec, ushort keyno, ref ushort len, ref uint recno, ushort lockrec);

        /// <summary>
        /// Holds the last record read successfully; a failed Get or Fetch leaves the previous value
        /// in place.
        /// </summary>
        public byte[] dataValue;

        // ready-to-index fields:
        private int _keyOffset;
        private int _keyLength;

        // our info:
        private bool _isOpen;
        private int _handle;
        private byte[] _record;

        public AccpacISAM(int keyOffset, int keyLength)
        {
            _keyOffset = keyOffset;
            _keyLength = keyLength;
            _isOpen = false;
            // Its 10240 bytes fit the ushort length passed to the native calls.
            _record = new byte[1024 * 10];
        }

        public int Open(string filename, int mode)
        {
            if (_isOpen)
            {
                throw new ApplicationException("isam file already open");
            }
            int err = isamOpen(filename, mode, ref _handle);
            // Set only on success, so after a failed open Open can be called again.
            _isOpen = (err == 0);
            return err;
        }

        public int Close()
        {
            if (!_isOpen)
            {
                throw new ApplicationException("isam file not open");
            }
            int err = isamClose(_handle);
            if (err == 0)
            {
                // If the native close fails, the object still counts as open.
                _isOpen = false;
            }
            return err;
        }

        public unsafe int Browse(int direction, String startingKey)
        {
            if (!_isOpen)
            {
                throw new ApplicationException("isam file not open");
            }
            if (startingKey.Length > _keyLength)
            {
                throw new ApplicationException("initial key too long");
            }
            // Example: with _keyLength 6, "AB" becomes "AB    " before it is encoded.
            startingKey = startingKey + new string(' ', _keyLength - startingKey.Length);
            int err;
            // Encoding.Default uses the system ANSI code page, matching the Ansi imports. As in
            // Get, the key goes into its offset inside the record buffer, browsed on key 0.
            Array.Copy(Encoding.Default.GetBytes(startingKey), 0, _record, _keyOffset, _keyLength);
            fixed (byte* p = _record)
            {
                err = isamBrowse(_handle, p, KEYNO_0, direction);
            }
            return err;
        }

        public unsafe int Fetch()
        {
            if (!_isOpen)
            {
                throw new ApplicationException("isam file not open");
            }
            // In: buffer capacity; out: actual record length, which sets the size of dataValue.
            ushort length = (ushort)_record.Length;
            uint recno = 0;
            int err;
            fixed (byte* p = _record)
            {
                err = isamFetch(_handle, p, ref length, ref recno, 0);
            }
            if (err == 0)
            {
                dataValue = new byte[length];
                Array.Copy(_record, dataValue, length);
            }
            return err;
        }

        public int EndBrowse()
        {
            if (!_isOpen)
            {
                throw new ApplicationException("isam file not open");
            }
            return isamEndBrowse(_handle);
        }

        public unsafe int Get(string key)
        {
            if (!_isOpen)
            {
                throw new ApplicationException("isam file not open");
            }
            // No length check here: a key longer than _keyLength makes the padding count negative
            // and throws ArgumentOutOfRangeException.
            key = key + new string(' ', _keyLength - key.Length);
            byte[] keyValue = Encoding.Default.GetBytes(key);
            for (int i = 0; i < _keyLength; i++)
            {
                _record[_keyOffset + i] = keyValue[i];
            }
            ushort length = (ushort)_record.Length;
            uint recno = 0;
            int err;
            fixed (byte* p = _record)
            {
                err = isamGet(_handle, p, KEYNO_0, ref length, ref recno, 0);
            }
            if (err == 0)
            {
                dataValue = new byte[length];
                Array.Copy(_record, dataValue, length);
            }
            return err;
        }
    }
}
