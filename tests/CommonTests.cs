/*
 * xUnit tests for the common library. DataTypeSerialization writes one value of each supported
 * kind to a single MemoryStream and reads them back in the same order. FixedSizeString is stored
 * at explicit offsets, once in Unicode and once in Encoding.Default. MapiException goes through
 * BinaryFormatter, and the two dynamic read-write helpers run against an in-memory IStreamDAL that
 * counts reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Teldatia.Common.Serialization;
using Teldatia.Common.String;
using Teldatia.Common.Win32.Mapi;
using Xunit;

public class CommonTests
{
    [Fact]
    public void DataTypeSerializationReadsBackEveryKindInOrder()
    {
        DateTime date = new DateTime(2024, 3, 31, 12, 30, 15);
        Guid guid = Guid.NewGuid();
        BitArray bits = new BitArray(new[] { true, false, true });
        MemoryStream stream = new MemoryStream();
        DataTypeSerialization.ToStream(stream, true);
        DataTypeSerialization.ToStream(stream, (short)-7);
        DataTypeSerialization.ToStream(stream, 123456);
        DataTypeSerialization.ToStream(stream, 9876543210L);
        DataTypeSerialization.ToStream(stream, 1.5f);
        DataTypeSerialization.ToStream(stream, 2.25);
        DataTypeSerialization.ToStream(stream, date);
        DataTypeSerialization.ToStream(stream, guid);
        DataTypeSerialization.ToStream(stream, bits);
        DataTypeSerialization.ToStream(stream, "Text");
        DataTypeSerialization.ToStream(stream, new FixedSizeString("Kunde", 10));
        DataTypeSerialization.ToStream(stream, 42);

        stream.Position = 0;
        Assert.True(DataTypeSerialization.ToBool(stream));
        Assert.Equal(-7, DataTypeSerialization.ToShort(stream));
        Assert.Equal(123456, DataTypeSerialization.ToInt32(stream));
        Assert.Equal(9876543210L, DataTypeSerialization.ToLong(stream));
        Assert.Equal(1.5f, DataTypeSerialization.ToFloat(stream));
        Assert.Equal(2.25, DataTypeSerialization.ToDouble(stream));
        Assert.Equal(date, DataTypeSerialization.ToDateTime(stream));
        Assert.Equal(guid, DataTypeSerialization.ToGuid(stream));
        // The BitArray and string readers take their length from the caller: 3 bits and 4
        // characters, matching what was written.
        Assert.Equal(bits, DataTypeSerialization.ToBitArray(stream, 3));
        Assert.Equal("Text", DataTypeSerialization.ToString(stream, 4));
        Assert.Equal("Kunde", DataTypeSerialization.ToFixedSizeString(stream, new FixedSizeString(10)).Text);
        Assert.Equal(42, DataTypeSerialization.ToInt32(stream));
        // Position equal to Length shows that every reader consumed exactly the bytes its writer
        // produced.
        Assert.Equal(stream.Length, stream.Position);
    }

    [Fact]
    public void FixedSizeStringsRoundTripPaddedInBothEncodingsAndBadInputIsRefused()
    {
        MemoryStream stream = new MemoryStream();
        new FixedSizeString("Meier", 8, ' ').ToStream(stream, 4);
        new FixedSizeString("Huber", 6, Encoding.Default).ToStream(stream, 20);
        // "Meier" padded to 8 characters at two bytes each fills bytes 4 to 19. "Huber" padded to
        // 6 characters at one byte each fills bytes 20 to 25, so the stream ends at 26.
        Assert.Equal(26, stream.Length);

        FixedSizeString unicode = new FixedSizeString(8, ' ');
        unicode.FromStream(stream, 4);
        Assert.Equal("Meier", unicode.Text);
        FixedSizeString single = new FixedSizeString(6, Encoding.Default);
        single.FromStream(stream, 20);
        Assert.Equal("Huber", single.Text);
        // The raw read keeps the space padding that FromStream removed above.
        Assert.Equal("Meier   ", StringConversions.StreamToString(stream, 4, 8));

        // "zu lang" has 7 characters and does not fit in 3. An empty string and five zero bytes
        // are refused too, while a trailing \0 is dropped when converting back.
        Assert.Throws<ArgumentException>(() => new FixedSizeString("zu lang", 3));
        Assert.Throws<ArgumentException>(() => StringConversions.StringToArray(""));
        Assert.Throws<ArgumentException>(() => StringConversions.ArrayToString(new byte[5]));
        Assert.Equal("abc", StringConversions.ArrayToString(Encoding.Unicode.GetBytes("abc\0")));
    }

    [Fact]
    public void MapiExceptionKeepsMessageAndInnerExceptionThroughSerialization()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();
        formatter.Serialize(stream, new MapiException("MAPI-Fehler", new InvalidOperationException("innen")));
        stream.Position = 0;
        MapiException copy = (MapiException)formatter.Deserialize(stream);
        Assert.Equal("MAPI-Fehler", copy.Message);
        Assert.Equal("innen", copy.InnerException.Message);
    }

    class MemoryStreamDAL : IStreamDAL
    {
        /// <summary>
        /// Records are keyed by position. Reads counts the ReadStream and ReadText calls, so the
        /// tests can check when the helpers load.
        /// </summary>
        public Dictionary<long, object> Records = new Dictionary<long, object>();
        public int Reads;

        public long WriteStream(long position, byte[] data, string satzArt, string relink)
        {
            // The requested position is ignored; every write goes to a fresh position.
            return Write(data);
        }

        public long ReadStream(long position, string satzArt, string relink, out byte[] data)
        {
            Reads++;
            data = (byte[])Records[position];
            // The byte count is returned as the number of follow-up records; NumFolgeSaetze
            // reports this value later.
            return data.Length;
        }

        public long WriteText(long position, string text, string satzArt, string relink)
        {
            return Write(text);
        }

        public string ReadText(long position, string satzArt, string relink)
        {
            Reads++;
            return (string)Records[position];
        }

        long Write(object value)
        {
            // With the preset record at 7, the first write lands at 101 and the next at 102.
            long position = 100 + Records.Count;
            Records[position] = value;
            return position;
        }
    }

    [Fact]
    public void DynamicStringHelperLoadsLazilyAndWritesOnlyChangedText()
    {
        MemoryStreamDAL dal = new MemoryStreamDAL();
        dal.Records[7] = "gespeichert";
        DynamicStringReadWriteHelper helper = new DynamicStringReadWriteHelper(dal, 7, "TX", "");
        helper.Serialize();
        // Serialize on a helper whose text was never touched neither reads nor writes.
        Assert.Equal(0, dal.Reads);
        Assert.Equal("gespeichert", (string)helper);
        Assert.Equal("gespeichert", helper.Text);
        // The cast and Text together cost only one read, because the text is kept after the first
        // load.
        Assert.Equal(1, dal.Reads);
        helper.Serialize();
        // Unchanged text is not written back, so record 7 stays the only one.
        Assert.Single(dal.Records);

        helper.Text = "neu";
        helper.Serialize();
        // Changed text is stored at the position the DAL returns (101). Empty text, below, leaves
        // the helper at position 0.
        Assert.Equal(101, helper.Position);
        Assert.Equal("neu", dal.Records[101]);
        helper.Text = "";
        helper.Serialize();
        Assert.Equal(0, helper.Position);
        // SetObject accepts only strings; an int is refused.
        Assert.Throws<ArgumentException>(() => helper.SetObject(5));
    }

    [Fact]
    public void DynamicDataHelperLoadsLazilyAndWritesOnlyChangedData()
    {
        MemoryStreamDAL dal = new MemoryStreamDAL();
        dal.Records[7] = new byte[] { 1, 2, 3 };
        DynamicDataReadWriteHelper helper = new DynamicDataReadWriteHelper(dal, 7, "BL", "");
        // NumFolgeSaetze throws until the data has been read. After that it holds the fake's
        // return value, 3.
        Assert.Throws<ApplicationException>(() => helper.NumFolgeSaetze);
        helper.Serialize();
        Assert.Equal(0, dal.Reads);
        Assert.Equal(new byte[] { 1, 2, 3 }, helper.Data);
        Assert.Equal(3, helper.NumFolgeSaetze);
        helper.Serialize();
        Assert.Single(dal.Records);

        helper.Data = new byte[] { 9 };
        helper.Serialize();
        Assert.Equal(101, helper.Position);
        Assert.Equal(new byte[] { 9 }, dal.Records[101]);
        // SetObject(null) clears the data, and Serialize then sets position 0, just as empty text
        // does for the string helper.
        helper.SetObject(null);
        helper.Serialize();
        Assert.Equal(0, helper.Position);
        Assert.Throws<ArgumentException>(() => helper.SetObject("kein Array"));
    }
}
