using System;

namespace Teldatia.Common.Serialization
{
    /// <summary>
    /// This is the interface all dynamic read-write-helper classes need
    /// to implement for easy support by the StreamDAL.
    /// </summary>
    public interface IDynamicReadWrite
    {
        #region Properties
        /// <summary>
        /// Gets if the helper's content has been altered.
        /// </summary>
        bool Changed { get; }
        /// <summary>
        /// Gets if the helper's content is loaded correctly.
        /// </summary>
        bool Loaded { get; }
        /// <summary>
        /// Gets the object the helper supports.
        /// </summary>
        /// <returns>The actual object</returns>
        object GetObject();
        /// <summary>
        /// Sets the object the helper supports.
        /// </summary>
        /// <param name="obj">The actual object</param>
        /// <exception cref="System.ArgumentException">The object could not be handled by the helper</exception>
        void SetObject(object obj);
        /// <summary>
        /// Gets the position the helper is stored in.  The position is assigned
        /// to the helper, if it is saved by the DAL.
        /// </summary>
        long Position { get; set;}
        #endregion
    }
}
