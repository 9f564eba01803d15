namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Exception that is thrown whenever the slot calculation fails.
    /// </summary>
    [Serializable]
    public class SlotException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SlotException"/> class.
        /// </summary>
        public SlotException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SlotException"/> class.
        /// </summary>
        /// <param name="message">A message.</param>
        public SlotException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SlotException"/> class.
        /// </summary>
        /// <param name="message">A message.</param>
        /// <param name="inner">An inner exception.</param>
        public SlotException(string message, Exception inner)
            : base(message, inner)
        {
        }

        #region " Serialization"

        /// <summary>
        /// Initializes a new instance of the <see cref="SlotException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/>
        /// that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/>
        /// that contains contextual information about the source or destination.</param>
        protected SlotException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

    }
}
