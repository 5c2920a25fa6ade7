using System;
using System.IO;
using System.Text;

namespace Teldatia.Common.String
{
	/// <summary>
	/// Contains different possibilities to convert
	/// strings into byte arrays and streams and vice versa.
	/// </summary>
	public class StringConversions
	{
		#region String -> X
		/// <summary>
		/// Converts a given <see cref="String"/> into a byte array using Unicode <see cref="Encoding"/>.
		/// </summary>
		/// <param name="str">The <see cref="String"/> to convert.</param>
		/// <returns>The resulting <see cref="byte"/> array.</returns>
		static public byte[] StringToArray(string str)
		{
			// An empty string is rejected before encoding, so a null string fails here on the
			// Length access rather than in the encoder.
			if(str.Length <= 0)
				throw new ArgumentException("Der String darf nicht leer sein");
			// The Unicode overload adds no check of its own; the encoding overload repeats the
			// empty-string test.
			return StringConversions.StringToArray(str, Encoding.Unicode);
		}
        /// <summary>
        /// Converts a given <see cref="String"/> into a byte array using given <see cref="Encoding"/>.
        /// </summary>
        /// <param name="str">The <see cref="String"/> to convert.</param>
        /// <param name="encoding">The <see cref="Encoding"/> to use.</param>
        /// <returns>The resulting <see cref="byte"/> array.</returns>
		static public byte[] StringToArray(string str, Encoding encoding)
        {
			// The empty-string rule is shared by every path into GetBytes, so callers writing an
			// empty text must avoid this method.
			if(str.Length <= 0)
				throw new ArgumentException("Der String darf nicht leer sein");

            return encoding.GetBytes(str);
        }
        /// <summary>
        /// Converts a given <see cref="String"/> into a <see cref="Stream"/> using Unicode <see cref="Encoding"/>.
        /// </summary>
        /// <param name="str">The <see cref="String"/> to convert.</param>
        /// <returns>A <see cref="Stream"/> containing the string with Unicode <see cref="Encoding"/>.</returns>
        static public Stream StringToStream(string str)
        {
			// The returned MemoryStream wraps the encoded bytes at position 0; for "ab" in Unicode
			// it holds 4 bytes.
			return new MemoryStream(StringConversions.StringToArray(str));	
        }
        /// <summary>
        /// Converts a given <see cref="String"/> into a <see cref="Stream"/> using the given <see cref="Encoding"/>.
        /// </summary>
        /// <param name="str">The <see cref="String"/> to convert.</param>
        /// <param name="encoding">The <see cref="Encoding"/> to use.</param>
        /// <returns>A <see cref="Stream"/> containing the string with given <see cref="Encoding"/>.</returns>
        static public Stream StringToStream(string str, Encoding encoding)
        {
			// Same as the Unicode version, but the stream length depends on the encoding, for
			// example 2 bytes for "ab" in a one-byte code page.
			return new MemoryStream(StringConversions.StringToArray(str, encoding));
        }
		#endregion
		#region Array -> X
		/// <summary>
		/// Converts a given array built with Unicode <see cref="Encoding"/> into a <see cref="String"/>.
		/// </summary>
		/// <param name="unicodeArray">The <see cref="byte"/> array to convert.</param>
		/// <returns>Resulting <see cref="String"/>.</returns>
		/// <exception cref="ArgumentException">The passed array contains not an even number of bytes.</exception>
		static public string ArrayToString(byte[] unicodeArray)
		{
			if(unicodeArray == null)
				throw new ArgumentNullException("Parameter darf nicht NULL sein");
			// Unicode (UTF-16) uses 2 bytes per char, so an odd length cannot be a whole string; 5
			// bytes is rejected, 6 bytes gives 3 chars.
			if(unicodeArray.Length % 2 != 0)
				throw new ArgumentException("Das uebergebene Array ist ungueltig");
			return StringConversions.ArrayToString(unicodeArray, Encoding.Unicode);
		}
        /// <summary>
        /// Converts a given array built with given <see cref="Encoding"/> into a <see cref="String"/>.
        /// </summary>
        /// <param name="array">The <see cref="byte"/> array to convert.</param>
        /// <param name="encoding">The <see cref="Encoding"/> to use.</param>
        /// <returns>Resulting <see cref="String"/>.</returns>
		static public string ArrayToString(byte[] array, Encoding encoding)
		{
			if(array == null)
				throw new ArgumentNullException("Parameter darf nicht NULL sein");
			string str = encoding.GetString(array);
			// Trailing NUL chars are removed because fixed-size fields are padded with '\0';
			// embedded NULs before other chars stay.
			str = str.TrimEnd(new char[]{'\0'});
			return str;
		}
		#endregion
        #region Stream -> X
        /// <summary>
        /// Converts a given <see cref="Stream"/> built with Unicode <see cref="Encoding"/> into a <see cref="String"/>.
        /// </summary>
        /// <param name="str">The <see cref="Stream"/> to convert.</param>
        /// <returns>Resulting <see cref="String"/>.</returns>
		static public string StreamToString(Stream str)
		{
			// Casting Length to int limits this to streams under 2 GB. Length is a byte count but
			// is passed as a char count, so a 10-byte stream asks for 20 bytes.
			return StringConversions.StreamToString(str, 0, (int)str.Length);
		}
        /// <summary>
        /// Converts a given <see cref="Stream"/> built with Unicode <see cref="Encoding"/> into a <see cref="String"/>.
        /// </summary>
        /// <param name="str">The <see cref="Stream"/> to convert.</param>
        /// <param name="offset">The desired position of the <see cref="Stream"/> <see cref="Stream.Position"/> to start conversion from.</param>
        /// <param name="count">The number of chars to read.</param>
        /// <returns>Resulting <see cref="String"/>.</returns>
		static public string StreamToString(Stream str,long offset,int count)
		{
			if(str == null)
				throw new ArgumentNullException("Parameter darf nicht NULL sein");
			// Only an empty stream is rejected here; the encoding overload below does not check
			// Length.
			if(str.Length <= 0)
				throw new ArgumentException("Der uebergebene Stream ist ungueltig");
			if(count <= 0)
				throw new ArgumentException("Die uebergebene Anzahl ist ungueltig");
			// count is in chars and each Unicode char takes 2 bytes, so count 5 reads 10 bytes.
			byte[] arr = new byte[count*2];
			str.Position = offset;
			// The Read return value is ignored, so a short read leaves zero bytes, and those are
			// trimmed as padding.
			str.Read(arr, 0, count*2);
			return StringConversions.ArrayToString(arr);
		}
        /// <summary>
        /// Converts a given <see cref="Stream"/> built with given <see cref="Encoding"/> into a <see cref="String"/>.
        /// </summary>
        /// <param name="str">The <see cref="Stream"/> to convert.</param>
        /// <param name="offset">The desired position of the <see cref="Stream"/> <see cref="Stream.Position"/> to start conversion from.</param>
        /// <param name="count">The number of chars to read.</param>
        /// <param name="encoding">The <see cref="Encoding"/> to read with.</param>
        /// <returns>Resulting <see cref="String"/>.</returns>
		static public string StreamToString(Stream str, long offset, int count, Encoding encoding)
		{
			// multi is the number of bytes per char: 2 for Unicode, 1 for the default ANSI
			// encoding.
			int multi = 2;
			if(str == null)
				throw new ArgumentNullException("Parameter darf nicht NULL sein");
			if(count <= 0)
			    throw new ArgumentException("Die uebergebene Anzahl ist ungueltig");
			// Only the default code page and Unicode types are accepted, because their byte width
			// is fixed and known; any other encoding type throws.
			if(encoding.GetType() != Encoding.Default.GetType() && encoding.GetType() != Encoding.Unicode.GetType())
				throw new ArgumentException("Ungültiger Encoder");
			if(encoding.GetType() == Encoding.Default.GetType())
				multi = 1;
			// For the default encoding, count 10 reads 10 bytes; for Unicode it reads 20.
			byte[] arr = new byte[count*multi];
			str.Position = offset;
			str.Read(arr, 0, count*multi);
			return StringConversions.ArrayToString(arr, encoding);
		}
		#endregion
	}
}
