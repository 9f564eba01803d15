namespace Cyravex.Undo
{
    /// <summary>
    /// This interface defines actions to perform on a <see cref="AbstractPatch{TPatchValue}"/>.
    /// </summary>
    /// <typeparam name="TPatchValue"></typeparam>
    /// <typeparam name="TLocation">The type of the location.</typeparam>
    /// <typeparam name="TActionValue">The type of the action value.</typeparam>
    public interface IPatchReplaceAction<TPatchValue, in TLocation, in TActionValue>
    {
        /// <summary>
        /// Old and new values share TActionValue, and both are passed.
        /// </summary>
        TPatchValue Execute(AbstractPatch<TPatchValue> patch, TLocation location, TActionValue oldValue,
            TActionValue newValue);
    }
}
