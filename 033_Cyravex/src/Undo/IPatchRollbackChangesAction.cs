namespace Cyravex.Undo
{
    /// <summary>
    /// This interface defines actions to perform on a <see cref="AbstractPatch{TPatchValue}"/>.
    /// </summary>
    /// <typeparam name="TPatchValue"></typeparam>
    /// <typeparam name="TChanges">The type of the location.</typeparam>
    /// <typeparam name="TActionValue">The type of the action value.</typeparam>
    public interface IPatchRollbackChangesAction<TPatchValue, in TChanges, in TActionValue>
    {
        /// <summary>
        /// The second argument is the changes, placed where other actions take a location.
        /// </summary>
        TPatchValue Execute(AbstractPatch<TPatchValue> patch, TChanges changes, TActionValue value);
    }
}
