using System;
using System.Diagnostics;

namespace Cyravex.Undo
{
    /// <summary>
    /// Represents a patch that can be applied to a value.
    /// </summary>
    /// <typeparam name="TPatchValue">The type of the value the patch is used for.</typeparam>
    [DebuggerDisplay("Parent={Parent}, Value={Value}")]
    public abstract class AbstractPatch<TPatchValue> : IDisposable
    {
        /// <summary>
        /// Paired with _valueInitialized so that a value explicitly set to default is still this
        /// patch's own value and does not fall back to the parent.
        /// </summary>
        private TPatchValue _value;
        private bool _valueInitialized;
        
        /// <summary>
        /// Gets a value indicating whether this instance has an action.
        /// </summary>
        /// <value><c>true</c> if this instance has an action; otherwise, <c>false</c>.</value>
        public abstract bool HasAction { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has an inverse action.
        /// </summary>
        /// <value><c>true</c> if this instance has an inverse action; otherwise, <c>false</c>.</value>
        public abstract bool HasInverseAction { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the value was processed by external code before being set into the patch.
        /// </summary>
        protected bool ValueProcessedExternal;

        /// <summary>
        /// Executes the action of the patch.
        /// </summary>
        /// <returns>The result of the action.</returns>
        /// <exception cref="System.Exception">Thrown if there is no action to execute.</exception>
        public abstract TPatchValue Action();

        /// <summary>
        /// Executes the inverse action of the patch.
        /// </summary>
        /// <returns>The result of the inverse action.</returns>
        /// <exception cref="System.Exception">Thrown if there is no action to execute.</exception>
        public abstract TPatchValue InverseAction();

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractPatch&lt;TPatchValue&gt;" /> class.
        /// </summary>
        /// <param name="value">The value of the patch.</param>
        protected AbstractPatch(TPatchValue value)
        {
            // A root patch; it has no parent and always holds its own value.
            Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractPatch&lt;TPatchValue&gt;" /> class.
        /// </summary>
        /// <param name="parent">The parent of the patch.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="parent" /> is null.</exception>
        protected AbstractPatch(AbstractPatch<TPatchValue> parent)
        {
            if(null == parent)
                throw new ArgumentNullException("parent");

            // A parent keeps a single Successor. Creating a second child from the same parent
            // overwrites the link to the first.
            Parent = parent;
            parent.Successor = this;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractPatch&lt;TPatchValue&gt;" /> class.
        /// </summary>
        /// <param name="parent">The parent of the patch.</param>
        /// <param name="externalChangedValue">The value to be used.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="parent" /> is null.</exception>
        protected AbstractPatch(AbstractPatch<TPatchValue> parent, TPatchValue externalChangedValue)
        {
            if (null == parent)
                throw new ArgumentNullException("parent");

            Parent = parent;
            parent.Successor = this;
            // Marks that the value came from outside rather than from an action on the parent's
            // value.
            ValueProcessedExternal = true;
            Value = externalChangedValue;
        }

        /// <summary>
        /// Gets the parent of the patch.
        /// </summary>
        public AbstractPatch<TPatchValue> Parent { get; protected set; }

        /// <summary>
        /// Gets or sets the successor of the patch.
        /// </summary>
        public AbstractPatch<TPatchValue> Successor { get; set; }

        /// <summary>
        /// Gets or sets the value of the patch.
        /// </summary>
        public TPatchValue Value
        {
            get
            {
                // Reads walk up the Parent chain until a patch with its own value is found.
                if(_valueInitialized)
                    return _value;

                // After Dispose, a patch that never had its own value throws here because Parent
                // is null.
                return Parent.Value;
            }
            set
            {
                _valueInitialized = true;
                _value = value;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Only this patch's links are cleared. The parent's Successor and the neighbouring
            // patches are left as they are.
            Parent = null;
            Successor = null;
            _value = default(TPatchValue);
        }
    }
}
