/*
 * Pairs a forward and an inverse action of one signature to apply and undo a change on a value.
 * Action runs the forward action against the parent patch and keeps the result in Value, unless
 * ValueProcessedExternal says the value was already produced elsewhere. InverseAction runs the
 * inverse either on the parent or on this patch, and then clears that flag.
 */
using System;
using System.Diagnostics;

namespace Cyravex.Undo
{
    [DebuggerDisplay("Action Type={_action, nq}, ActionValue={ActionValue}, Location={Location}, Value={Value}")]
    public class Patch<TPatchValue, TLocation, TActionValue> : BasePatch<TPatchValue, TLocation, TActionValue>
    {
        private readonly IPatchAction<TPatchValue, TLocation, TActionValue> _action;

        private readonly IPatchAction<TPatchValue, TLocation, TActionValue> _inverseAction;

        /// <summary>
        /// The value-only constructor leaves both actions null, so HasAction and HasInverseAction
        /// report false and a PatchGroup skips this patch.
        /// </summary>
        public Patch(TPatchValue value)
            : base(value)
        {
        }

        public Patch(AbstractPatch<TPatchValue> parent, TLocation location, TActionValue value, IPatchAction<TPatchValue, TLocation, TActionValue> action, IPatchAction<TPatchValue, TLocation, TActionValue> inverseAction)
            : base(parent, location, value)
        {
            if (null == action)
            {
                throw new ArgumentNullException("action");
            }

            if (null == inverseAction)
            {
                throw new ArgumentNullException("inverseAction");
            }

            _action = action;
            _inverseAction = inverseAction;
        }

        public Patch(AbstractPatch<TPatchValue> parent, TPatchValue externalChangedValue, TLocation location, TActionValue value, IPatchAction<TPatchValue, TLocation, TActionValue> action, IPatchAction<TPatchValue, TLocation, TActionValue> inverseAction)
            : base(parent, externalChangedValue, location, value)
        {
            if (null == action)
            {
                throw new ArgumentNullException("action");
            }

            if (null == inverseAction)
            {
                throw new ArgumentNullException("inverseAction");
            }

            _action = action;
            _inverseAction = inverseAction;
        }

        public override TPatchValue Action()
        {
            if (!ValueProcessedExternal)
            {
                Value = _action.Execute(Parent, Location, ActionValue);
            }

            return Value;
        }

        public override bool HasAction
        {
            get { return _action != null; }
        }

        public override bool HasInverseAction
        {
            get { return _inverseAction != null; }
        }

        public override TPatchValue InverseAction()
        {
            if ((object)default(TPatchValue) == (object)Value)
            {
                Value = _inverseAction.Execute(Parent, Location, ActionValue);
            }
            else
            {
                // Here the inverse works on this patch's own Value. For example, Parent "abc" with
                // InsertTextAction at 1 and "X" gives "aXbc", and RemoveTextAction applied to that
                // gives "abc" back.
                Value = _inverseAction.Execute(this, Location, ActionValue);
            }
            // Clearing the flag makes a later Action run the forward action again instead of
            // returning the stored Value.
            ValueProcessedExternal = false;

            return Value;
        }
    }
}
