namespace Cyravex.Undo
{
    /// <summary>
    /// This interface provides methods for executing custom actions on a <see cref="AbstractPatch{TPatchValue}"/>.
    /// </summary>
    /// <typeparam name="TPatchValue"></typeparam>
    /// <typeparam name="TLocation">The type of the location.</typeparam>
    /// <typeparam name="TActionValue">The type of the action value.</typeparam>
    public interface IPatchAddAction<TPatchValue, in TLocation, in TActionValue>
    {
        /// <summary>
        /// The signature matches IPatchAction, yet the two types are unrelated, so neither converts
        /// to the other.
        /// </summary>
        TPatchValue Execute(AbstractPatch<TPatchValue> patch, TLocation location, TActionValue value);
    }

    /// <summary>
    /// This interface defines actions to perform on a <see cref="AbstractPatch{TPatchValue}"/>.
    /// </summary>
    /// <typeparam name="TPatchValue"></typeparam>
    /// <typeparam name="TLocation">The type of the location.</typeparam>
    /// <typeparam name="TActionValue">The type of the action value.</typeparam>
    /// <typeparam name="TAdded">The type of the added.</typeparam>
    public interface IPatchAddAction<TPatchValue, in TLocation, in TActionValue, TAdded>
    {
        /// <summary>
        /// This overload also hands back what was added through the out parameter.
        /// </summary>
        TPatchValue Execute(AbstractPatch<TPatchValue> patch, TLocation location, TActionValue value, out TAdded added);
    }
}
