namespace Cyravex.Base.Services
{
    /// <summary>
    ///   represents the state of the option bools. true and false values are clear, 
    ///   null means it is not set or it could be both
    /// </summary>
    public enum NullableBoolValues
    {
        /// <summary>
        /// Null is the first member and therefore the default value. It stands for an unset option
        /// or for both values.
        /// </summary>
        Null,
        True,
        False
    }
}
