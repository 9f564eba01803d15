namespace Cyravex.Undo
{
    /// <summary>
    /// Represents a factory that creates <see cref="AbstractPatch{TPatchValue}"/> instances.
    /// </summary>
    /// <typeparam name="TPatchValue">Type of the target patch is applied to, example: <see cref="System.Xml.Linq.XElement"/>.</typeparam>
    public abstract class AbstractPatchFactory<TPatchValue>
    {
        /// <summary>
        /// Creates a new patch from the specified value.
        /// </summary>
        /// <param name="patchValue">The value patches should use.</param>
        /// <returns>Returns a patch.</returns>
        public abstract AbstractPatch<TPatchValue> CreatePatch(TPatchValue patchValue);

        /// <summary>
        /// Creates a new patch from the specified value.
        /// </summary>
        /// <typeparam name="TLocation">The location the patch action should be executed at, example: <see cref="string"/> for XPath.</typeparam>
        /// <typeparam name="TActionValue">Type of the action value, example: <see cref="string"/>.</typeparam>
        /// <param name="parent">The parent of the patch.</param>
        /// <param name="location">The location the patch action should use.</param>
        /// <param name="action">The action that should be executed when the patch is applied.</param>
        /// <param name="actionValue">The action value that should be used when the patch is applied.</param>
        /// <returns>Returns a patch.</returns>
        public abstract AbstractPatch<TPatchValue> CreatePatch<TLocation, TActionValue>(AbstractPatch<TPatchValue> parent, TLocation location, PatchFactoryAction action, TActionValue actionValue);
    }
}
