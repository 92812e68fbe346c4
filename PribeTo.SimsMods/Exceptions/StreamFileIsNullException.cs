/*
 * Exception with a fixed message signalling that a StreamFile is null.
 */
using System;
using System.Runtime.Serialization;

namespace PribeTo.SimsMods.Exceptions
{
    public class StreamFileIsNullException : Exception
    {
        public StreamFileIsNullException () : base ("StreamFile равен Null")
        {

        }

        /// <summary>
        /// Deserialization restores the stored message rather than the fixed text.
        /// </summary>
        protected StreamFileIsNullException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
