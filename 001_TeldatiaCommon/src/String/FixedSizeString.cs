/*
 * Holds a string with a maximum length that is written to and read from a stream as exactly that
 * many characters. ToStream pads the text to the fixed length with the pad character, then encodes
 * it. FromStream reads the fixed number of characters back through StringConversions, and Text
 * strips trailing pad characters. The encoding defaults to Unicode and the pad character to '\0'.
 */
using System;
using System.IO;
using System.Text;
using Teldatia.Common.Serialization;

namespace Teldatia.Common.String
{
    /// <summary>
    /// Represents a string with a fixed length.
    /// </summary>
    [Serializable]
    public class FixedSizeString : SerializationBase
    {
        #region Fields
        protected int _fixedLength;
        protected string _string;
        protected Encoding _encoding;
        protected char _padChar;
        #endregion
        #region Constructors
        public FixedSizeString(string str, int fixedLength)
            : this(str, fixedLength, '\0')
        {
        }
        /// <summary>
        /// The length check counts characters, not encoded bytes; the text may be shorter than
        /// fixedLength but not longer.
        /// </summary>
        public FixedSizeString(string str, int fixedLength, char padChar)
        {
			if (fixedLength <= 0)
				throw new ArgumentException("Ungueltiger Parameter");
			if (str.Length > fixedLength)
				throw new ArgumentException("Der uebergebene String ist zu lang");
            _string = str;
            _fixedLength = fixedLength;
            _encoding = new UnicodeEncoding();
            _padChar = padChar;
        }
        public FixedSizeString(int fixedLength)
            : this("", fixedLength)
        {}
        public FixedSizeString(int fixedLength, char padChar)
            : this("", fixedLength, padChar)
        {}
        public FixedSizeString(string str, int fixedLength, Encoding encoding)
            : this(str, fixedLength, encoding, '\0')
        {
        }
        public FixedSizeString(string str, int fixedLength, Encoding encoding, char padChar)
            : this(str, fixedLength, padChar)
        {
			_encoding = encoding;
        }
        public FixedSizeString(int fixedLength, Encoding encoding)
            : this("", fixedLength, encoding)
        {}
        public FixedSizeString(int fixedLength, Encoding encoding, char padChar)
            : this("", fixedLength, encoding, padChar)
        {}
        #endregion
        #region Methods
        public override void ToStream(Stream str, long offset)
        {
            base.ToStream(str, offset);
            // For example, "ab" with length 4 and pad '\0' becomes "ab\0\0", which is 8 bytes in
            // Unicode. Padding makes even an empty text fixedLength characters long, so
            // StringToArray's non-empty check is always met.
            string paddedString = _string.PadRight(_fixedLength, _padChar);
            byte[] arr = StringConversions.StringToArray(paddedString, _encoding);
            str.Position = offset;
            str.Write(arr, 0, arr.Length);
        }
		public override void FromStream(Stream str, long offset)
		{
			base.FromStream (str, offset);
            // StreamToString accepts only the Unicode or Encoding.Default encoding types. It reads
            // FixedLength characters and trims trailing '\0' characters, so _string can end up
            // shorter than the length that was written.
            _string = StringConversions.StreamToString(str, offset, _fixedLength, _encoding);
		}
        public string Text
        {
            get 
            {
                // Length below still counts any stored pad characters, while Text removes them.
                string s = _string.TrimEnd(new char[] {_padChar});
                return s;
            }
            set 
            {
                string s = value;
				if( s.Length > _fixedLength)
					throw new ArgumentException("Der String ist zu lang");
				_string = s;
            }
        }
        public int FixedLength
        {
            get { return _fixedLength; }
        }
        public int Length
        {
            get { return _string.Length; }
        }
        public Encoding Encoding
        {
            get { return _encoding; }
        }
        static public implicit operator string(FixedSizeString str)
        {
            return str.Text;
        }
        #endregion
    }
}
