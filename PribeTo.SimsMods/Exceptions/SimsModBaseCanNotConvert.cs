/*
 * Exception for a SimsModBase that cannot be converted to a requested type.
 */
using System;
using System.Runtime.Serialization;

namespace PribeTo.SimsMods.Exceptions
{
    public class SimsModBaseCanNotConvert : Exception
    {
        /// <summary>
        /// The message embeds t.Name, so a null t throws before this exception is built.
        /// </summary>
        public SimsModBaseCanNotConvert (Type t) : base (String.Format ("Невозможно преобразовать SimsModBase в тип {0}", t.Name))
        {

        }

        protected SimsModBaseCanNotConvert(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
