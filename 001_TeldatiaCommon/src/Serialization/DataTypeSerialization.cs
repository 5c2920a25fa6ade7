/*
 * Reads and writes primitives, DateTime, Guid, BitArray, strings and FixedSizeString in
 * BitConverter's byte layout. Every transfer starts at the stream's current position and advances
 * it. Each reader allocates a buffer of the type's size, reads into it and converts. Each writer
 * gets the bytes and writes them, so a ToStream overload is undone by the matching To* reader when
 * reads follow the same order on a machine with the same byte order. Composite values build on the
 * primitives: a DateTime is stored as its Ticks long, and a BitArray as one bool byte per bit.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Teldatia.Common.String;

namespace Teldatia.Common.Serialization
{
    /// <summary>
    /// Contains methods for converting from System.IO.Stream types to all basic .NET data types and vice versa.
    /// All <see cref="Stream"/> to other type conversions start at the <see cref="Stream"/>'s <see cref="Stream.Position"/> property.
    /// </summary>
    public class DataTypeSerialization
    {
        #region Stream-X
        public static bool ToBool(Stream str)
        {
            // BitConverter.ToBoolean treats any nonzero byte as true.
            byte[] bytes = new byte[1];
            str.Read(bytes, 0, 1);
            return BitConverter.ToBoolean(bytes, 0);
        }
        public static short ToShort(Stream str)
        {
            byte[] bytes = new byte[2];
            str.Read(bytes, 0, 2);
            return BitConverter.ToInt16(bytes, 0);
        }
        public static long ToLong(Stream str)
        {
            byte[] bytes = new byte[8];
            str.Read(bytes, 0, 8);
            return BitConverter.ToInt64(bytes, 0);
        }
        public static int ToInt32(Stream str)
        {
            byte[] bytes = new byte[4];
            str.Read(bytes, 0, 4);
            return BitConverter.ToInt32(bytes, 0);
        }
        public static double ToDouble(Stream str)
        {
            byte[] bytes = new byte[8];
            str.Read(bytes, 0, 8);
            return BitConverter.ToDouble(bytes, 0);
        }
        public static float ToFloat(Stream str)
        {
            return DataTypeSerialization.ToSingle(str);
        }
        public static float ToSingle(Stream str)
        {
            byte[] bytes = new byte[4];
            str.Read(bytes, 0, 4);
            return BitConverter.ToSingle(bytes, 0);
        }
        /// <summary>
        /// Only FixedLength is taken from the passed instance; its encoding and pad character are
        /// not copied. The result uses the FixedSizeString(int) defaults of Unicode and '\0'
        /// padding. It consumes FixedLength characters from the current position.
        /// </summary>
        public static FixedSizeString ToFixedSizeString(Stream str, FixedSizeString fixedString)
        {
            FixedSizeString fs = new FixedSizeString(fixedString.FixedLength);
            fs.FromStream(str);
            return fs;
        }
        public static DateTime ToDateTime(Stream str)
        {
            return new DateTime(DataTypeSerialization.ToLong(str));
        }
        /// <summary>
        /// Reads count bytes, one bool per bit, matching the BitArray writer. For count 3 and bytes
        /// 01 00 01 the bits are true, false, true.
        /// </summary>
        public static BitArray ToBitArray(Stream str, int count)
        {
            BitArray bits = new BitArray(count, false);
            for (int i = 0; i < count; i++)
            {
                bits.Set(i, DataTypeSerialization.ToBool(str));
            }
            return bits;
        }
        /// <summary>
        /// Here count is in UTF-16 characters, so 5 characters read 10 bytes.
        /// </summary>
        public static string ToString(Stream str, int count)
        {
            return DataTypeSerialization.ToString(str, count, Encoding.Unicode, 2);
        }
        public static string ToString(Stream str, int count, Encoding encoding)
        {
            int bytesPerChar;

            // Encodings are compared by runtime type, so any instance of the same class matches.
            // For example, Encoding.BigEndianUnicode shares UnicodeEncoding's type and also maps
            // to 2 bytes per character.
            if (encoding.GetType() == Encoding.Default.GetType())
            {
                bytesPerChar = 1;
            }
            else if (encoding.GetType() == Encoding.Unicode.GetType())
            {
                bytesPerChar = 2;
            }
            else
            {
                throw new ArgumentException("Ungültiges Encoding");
            }
            return DataTypeSerialization.ToString(str, count, encoding, bytesPerChar);
        }
        public static string ToString(Stream str, int count, Encoding encoding, int bytesPerChar)
        {
            // Count is in characters, so the buffer is count × bytesPerChar bytes. ArrayToString
            // then trims trailing '\0' characters, so a '\0'-padded field comes back without its
            // padding.
            if (count == 0 || bytesPerChar == 0)
            {
                throw new ArgumentException("Ungültiger Parameter");
            }
            byte[] bytes = new byte[count * bytesPerChar];
            str.Read(bytes, 0, bytes.Length);
            return StringConversions.ArrayToString(bytes, encoding);
        }
        /// <summary>
        /// The 16 bytes follow the layout of Guid.ToByteArray, which the Guid writer below uses.
        /// </summary>
        public static Guid ToGuid(Stream str)
        {
            byte[] bytes = new byte[16];
            str.Read(bytes, 0, bytes.Length);
            return new Guid(bytes);
        }
        #endregion
        #region X-Stream
        public static void ToStream(Stream stream, bool b)
        {
            byte[] data = BitConverter.GetBytes(b);
            stream.Write(data, 0, data.Length);
        }
        public static void ToStream(Stream stream, short s)
        {
            byte[] data = null;
            data = BitConverter.GetBytes(s);
            stream.Write(data, 0, data.Length);
        }
        public static void ToStream(Stream stream, long l)
        {
            byte[] data = null;
            data = BitConverter.GetBytes(l);
            stream.Write(data, 0, data.Length);
        }
        public static void ToStream(Stream stream, int i)
        {
            byte[] data = null;
            data = BitConverter.GetBytes(i);
            stream.Write(data, 0, data.Length);
        }
        public static void ToStream(Stream stream, FixedSizeString fixedString)
        {
            fixedString.ToStream(stream);
        }
        public static void ToStream(Stream stream, double d)
        {
            byte[] data = null;
            data = BitConverter.GetBytes(d);
            stream.Write(data, 0, data.Length);
        }
        public static void ToStream(Stream stream, float f)
        {
            byte[] data = null;
            data = BitConverter.GetBytes(f);
            stream.Write(data, 0, data.Length);
        }
        /// <summary>
        /// Only Ticks is stored, so Kind is lost; the value read back by ToDateTime has Kind
        /// Unspecified.
        /// </summary>
        public static void ToStream(Stream stream, DateTime dt)
        {
            DataTypeSerialization.ToStream(stream, dt.Ticks);
        }
        /// <summary>
        /// Writes one byte per bit in index order. The length is not written, so the reader must be
        /// given the bit count.
        /// </summary>
        public static void ToStream(Stream stream, BitArray ba)
        {
            IEnumerator iter = ba.GetEnumerator();
            while (iter.MoveNext())
            {
                DataTypeSerialization.ToStream(stream, (bool)iter.Current);
            }
        }
        public static void ToStream(Stream stream, Guid guid)
        {
            byte[] data = guid.ToByteArray();
            stream.Write(data, 0, data.Length);
        }
        /// <summary>
        /// Text is written without a length prefix, and StringToArray rejects an empty string, so
        /// the reader needs the character count from elsewhere.
        /// </summary>
        public static void ToStream(Stream stream, string text)
        {
            DataTypeSerialization.ToStream(stream, text, Encoding.Unicode);
        }
        public static void ToStream(Stream stream, string text, Encoding encoding)
        {
            byte[] data = StringConversions.StringToArray(text, encoding);
            stream.Write(data, 0, data.Length);
        }
        #endregion
    }
}
