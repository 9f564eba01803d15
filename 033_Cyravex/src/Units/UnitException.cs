using System;
using System.Runtime;
using System.Runtime.Serialization;

namespace Cyravex.Units
{
    /// <summary>
    /// Exception für Exception-Szenarien
    /// </summary>
    [Serializable()]
    public class UnitException : Exception
    {
        /// <summary>
        /// Basiskonstruktor
        /// </summary>
        public UnitException()
            : base()
        {
        }

        /// <summary>
        /// Konstruktor für Exception mit Message
        /// </summary>
        /// <param name="message">Exception-Message</param>
        public UnitException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Konstruktor für Exceptions, die innerhalb von anderen Exceptions aufgefangen werden.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="inner">Innere Exception</param>
        public UnitException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serializationskonstruktor. (Unterstützung Remoting/Logging)
        /// </summary>
        /// <param name="info">Serializationsinformationen</param>
        /// <param name="context">Streamingkontext</param>
        protected UnitException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
