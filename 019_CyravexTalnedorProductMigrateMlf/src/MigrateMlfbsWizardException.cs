/*
 * Exception type for failures of the migrate wizard module; its constructors pass their arguments
 * to Exception, and the protected one rebuilds an instance from serialized data.
 */
namespace Cyravex.Talnedor.Product.MigrateMlfbsWizard
{
    #region

    using System;
    using System.Runtime.Serialization;

    #endregion

    [Serializable]
    public class MigrateMlfbsWizardException : Exception
    {
        public MigrateMlfbsWizardException()
        {
        }

        public MigrateMlfbsWizardException(string message) : base(message)
        {
        }

        public MigrateMlfbsWizardException(string message, Exception inner) : base(message, inner)
        {
        }

        protected MigrateMlfbsWizardException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
