using System.Diagnostics;

namespace Cyravex.Undo
{
    /// <summary>
    /// Represents a base patch using a location value to select a manipulation location and an action value to manipulate the value with.
    /// </summary>
    /// <typeparam name="TPatchValue">The type of the value the patch uses.</typeparam>
    /// <typeparam name="TLocation">The type of the location value the patch uses to selet the action location.</typeparam>
    /// <typeparam name="TActionValue">The type of the action value the patch uses to manipulate the value.</typeparam>
    [DebuggerDisplay("ActionValue={ActionValue}, Location={Location}, Value={Value}")]
    public abstract class BasePatch<TPatchValue, TLocation, TActionValue> : AbstractPatch<TPatchValue>
    {
        /// <summary>
        /// Gets the action value of the patch.
        /// </summary>
        public TActionValue ActionValue { get; protected set; }

        /// <summary>
        /// Gets the location of the patch.
        /// </summary>
        public TLocation Location { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePatch{TPatchValue,TLocation,TActionValue}" /> class.
        /// </summary>
        /// <param name="value">The value of the patch.</param>
        protected BasePatch(TPatchValue value)
            : base(value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePatch{TPatchValue,TLocation,TActionValue}" /> class.
        /// </summary>
        /// <param name="parent">The parent of the patch.</param>
        /// <param name="location">The location where the patch will influence the value.</param>
        /// <param name="value">The value to use as location in the patch action.</param>
        protected BasePatch(AbstractPatch<TPatchValue> parent, TLocation location, TActionValue value)
            : base(parent)
        {
            // The parent constructor has already linked this patch as the parent's Successor.
            // Value is left unset, so it reads through to the parent.
            Location = location;
            ActionValue = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePatch{TPatchValue,TLocation,TActionValue}" /> class.
        /// </summary>
        /// <param name="parent">The parent of the patch.</param>
        /// <param name="externalChangedValue">The value to be used.</param>
        /// <param name="location">The location where the patch will influence the value.</param>
        /// <param name="value">The value to use as location in the patch action.</param>
        protected BasePatch(AbstractPatch<TPatchValue> parent, TPatchValue externalChangedValue, TLocation location, TActionValue value)
            : base(parent, externalChangedValue)
        {
            // Value is fixed to the external value here, so it no longer follows the parent.
            Location = location;
            ActionValue = value;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public new void Dispose()
        {
            // This hides AbstractPatch.Dispose with new. It runs only through a BasePatch-typed
            // reference; a call through IDisposable or AbstractPatch clears only the base fields.
            ActionValue = default(TActionValue);
            Location = default(TLocation);

            base.Dispose();
        }
    }
}
