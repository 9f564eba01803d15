/*
 * Pairs a remove action with an add action over the same location and action value. Action returns
 * the remove action's result without storing it in Value, and it discards the removed items the
 * action reports. InverseAction calls the add action with the parent as its input when Value is
 * still default, and with this patch otherwise.
 */
using System.Diagnostics;

namespace Cyravex.Undo
{
    [DebuggerDisplay("ActionValue={ActionValue}, Location={Location}, Value={Value}")]
    public class RemovePatch<TPatchValue, TLocation, TActionValue, TRemoved> : BasePatch<TPatchValue, TLocation, TActionValue>
    {
        private readonly IPatchRemoveAction<TPatchValue, TLocation, TActionValue, TRemoved> _action;

        private readonly IPatchAddAction<TPatchValue, TLocation, TActionValue, TRemoved> _inverseAction;

        public RemovePatch(TPatchValue value)
            : base(value)
        {
        }

        public RemovePatch(AbstractPatch<TPatchValue> parent, TLocation location, TActionValue value, IPatchRemoveAction<TPatchValue, TLocation, TActionValue, TRemoved> action, IPatchAddAction<TPatchValue, TLocation, TActionValue, TRemoved> inverseAction)
            : base(parent, location, value)
        {
            // Neither action is checked for null; HasAction and HasInverseAction report which ones
            // exist.
            _action = action;
            _inverseAction = inverseAction;
        }

        public override TPatchValue Action()
        {
            TRemoved removed;
            return _action.Execute(Parent, Location, ActionValue, out removed);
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
            // The add action's out value is not kept either.
            TRemoved removed;
            if ((object)default(TPatchValue) == (object)Value)
            {
                return _inverseAction.Execute(Parent, Location, ActionValue, out removed);
            }
            return _inverseAction.Execute(this, Location, ActionValue, out removed);
        }
    }
}
