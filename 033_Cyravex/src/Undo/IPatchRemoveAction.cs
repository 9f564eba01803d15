namespace Cyravex.Undo
{
    /// <summary>
    /// This interface defines actions to perform on a <see cref="AbstractPatch{TPatchValue}"/>.
    /// </summary>
    /// <typeparam name="TPatchValue"></typeparam>
    /// <typeparam name="TLocation">The type of the location.</typeparam>
    /// <typeparam name="TActionValue">The type of the action value.</typeparam>
    public interface IPatchRemoveAction<TPatchValue, in TLocation, in TActionValue>
    {
        /// <summary>
        /// The signature matches IPatchAddAction, but the interfaces are unrelated, so add and
        /// remove stay apart by type.
        /// </summary>
        TPatchValue Execute(AbstractPatch<TPatchValue> patch, TLocation location, TActionValue value);
    }

    /// <summary>
    /// This interface defines actions to perform on a <see cref="AbstractPatch{TPatchValue}"/>.
    /// </summary>
    /// <typeparam name="TPatchValue"></typeparam>
    /// <typeparam name="TLocation">The type of the location.</typeparam>
    /// <typeparam name="TActionValue">The type of the action value.</typeparam>
    /// <typeparam name="TRemoved">The type of the removed.</typeparam>
    public interface IPatchRemoveAction<TPatchValue, in TLocation, in TActionValue, TRemoved>
    {
        /// <summary>
        /// This overload reports what was removed through the out parameter.
        /// </summary>
        TPatchValue Execute(AbstractPatch<TPatchValue> patch, TLocation location, TActionValue value, out TRemoved removed);
    }
}
