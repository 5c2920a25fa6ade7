using System;
using System.IO;

namespace Teldatia.Common.Serialization
{
	/// <summary>
	/// Base class for all basic serializable data types.
	/// </summary>
    [Serializable]
	public abstract class SerializationBase
	{
        /// <summary>
        /// Writes itself to a given offset in a given <see cref="Stream"/>.
        /// </summary>
        /// <param name="str">The destination <see cref="Stream"/>.</param>
        /// <param name="offset">The offset in the <see cref="Stream"/>.</param>
		public virtual void ToStream(Stream str, long offset)
		{
            // The base only positions the stream; overrides write their bytes after calling it.
            str.Position = offset;
		}
        /// <summary>
        /// Writes itself at the <see cref="Stream"/>'s current position in a given <see cref="Stream"/>
        /// </summary>
        /// <param name="str">The destination <see cref="Stream"/>.</param>
        public virtual void ToStream(Stream str)
        {
            // Writes at the current position, and that position advances by whatever the override
            // writes.
            this.ToStream(str, str.Position);
        }
        /// <summary>
        /// Reads itself from a given position from a <see cref="Stream"/>.
        /// </summary>
        /// <param name="str">The <see cref="Stream"/> to read from.</param>
        /// <param name="offset">The offset in the <see cref="Stream"/>.</param>
		public virtual void FromStream(Stream str, long offset)
		{
            // The base only seeks; overrides do the actual read after calling it.
            str.Position = offset;
		}
        /// <summary>
        /// Reads itself from a given <see cref="Stream"/>'s current position.
        /// </summary>
        /// <param name="str">The <see cref="Stream"/> to read from.</param>
        public virtual void FromStream(Stream str)
        {
            // Reads starting at the stream's current position, so sequential fields can be read
            // one after another.
            this.FromStream(str, str.Position);
        }
	}
}
