namespace Teldatia.Common.Serialization
{
    /// <summary>
    /// Storage that the dynamic read-write helpers write to and read from; the library's caller
    /// hands in the implementation.
    /// </summary>
    public interface IStreamDAL
    {
        #region Methods
        /// <summary>Writes data at position and returns the position actually used.</summary>
        long WriteStream(long position, byte[] data, string satzArt, string relink);
        /// <summary>Reads the data stored at position and returns the number of follow-up records.</summary>
        long ReadStream(long position, string satzArt, string relink, out byte[] data);
        /// <summary>Writes text at position and returns the position actually used.</summary>
        long WriteText(long position, string text, string satzArt, string relink);
        /// <summary>Reads the text stored at position.</summary>
        string ReadText(long position, string satzArt, string relink);
        #endregion
    }
}
