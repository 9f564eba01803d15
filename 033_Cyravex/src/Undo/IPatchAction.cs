namespace Cyravex.Undo
{
    /// <summary>
    /// This interface provides methods for executing custom actions on a <see cref="AbstractPatch{TPatchValue}" />.
    /// </summary>
    /// <typeparam name="TPatchValue"></typeparam>
    /// <typeparam name="TLocation">The type of the location.</typeparam>
    /// <typeparam name="TActionValue">The type of the action value.</typeparam>
    public interface IPatchAction<TPatchValue, in TLocation, in TActionValue>
    {
        /// <summary>
        /// TLocation and TActionValue are contravariant, so handlers for base types accept derived
        /// arguments.
        /// </summary>
        TPatchValue Execute(AbstractPatch<TPatchValue> patch, TLocation location, TActionValue value);
    }
}
