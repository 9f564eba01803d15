using System;


namespace Cyravex.SelectionTool.Product.MigrationWizard
{
    /// <summary>
    ///     This exception represents an exception occurring during some specific process dealing with migration data.
    /// </summary>
    [Serializable]
    public class MigrationWizardException : Exception
    {
        /// <summary>
        ///     Creates a new exception.
        /// </summary>
        public MigrationWizardException()
        {
        }


        /// <summary>
        ///     Creates a new exception.
        /// </summary>
        public MigrationWizardException(string message) : base(message)
        {
        }


        /// <summary>
        ///     Creates a new exception.
        /// </summary>
        public MigrationWizardException(string message, Exception inner) : base(message, inner)
        {
        }


        /// <summary>
        ///     Creates a new exception.
        /// </summary>
        protected MigrationWizardException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
