namespace Teldatia.Common.Win32.Mapi
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Natural language sentence or fragment referencing a reason, cause, category, event, action, notation,
    /// relationship, implication, association, qualification, validation or confirmation of exception.
    /// </summary>
    [Serializable]
    public class MapiException : Exception
    {
        /// <summary>
        /// Creates an exception with a reference to no message.
        /// </summary>
        public MapiException()
        {
        }

        /// <summary>
        /// Creates an exception with a specific message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public MapiException(string message) : base(message)
        {
        }

        /// <summary>
        /// Creates an exception with a specific message referencing an inner exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that caused this exception.</param>
        public MapiException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Creates an exception from serialized data.
        /// </summary>
        /// <param name="info">The serialized object data.</param>
        /// <param name="context">The source or destination of the serialization.</param>
        protected MapiException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
