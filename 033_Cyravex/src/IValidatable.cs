namespace Cyravex
{
    /// <summary>
    /// Basic interface for objects that need to be checked for
    /// validity.
    /// </summary>
    public interface IValidatable
    {
        /// <summary>
        /// Indicates whether or not the object is valid or not.
        /// </summary>
        /// <returns>If the object is not valid, returns false, otherwise true.</returns>
        bool IsValid();

        /// <summary>
        /// Validates the object which updates the object's validity state.
        /// </summary>
        void Validate();
    }
}
