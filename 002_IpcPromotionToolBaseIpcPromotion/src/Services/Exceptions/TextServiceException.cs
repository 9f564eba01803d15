using System;

namespace Base.Windows.Services.Exceptions
{
    /// <summary>
    /// Raised when the text service cannot read, write or import texts.
    /// </summary>
    public class TextServiceException : Exception
    {
        public TextServiceException(string message) : base(message)
        {
        }
    }
}
