/*
 * Keeps an old and a new action value and a single replace action that serves both directions.
 * Action replaces the old value with the new one on the parent, and InverseAction calls the same
 * action with the two values swapped. This is why both Has properties test the one field.
 */
using System.Diagnostics;

namespace Cyravex.Undo
{
    [DebuggerDisplay("ActionValue={ActionValue}, Location={Location}, OldActionValue={OldActionValue}, Value={Value}")]
    public class ReplacePatch<TPatchValue, TLocation, TActionValue> : BasePatch<TPatchValue, TLocation, TActionValue>
    {
        public TActionValue OldActionValue { get; protected set; }

        private readonly IPatchReplaceAction<TPatchValue, TLocation, TActionValue> _replaceAction;

        public ReplacePatch(TPatchValue value) : base(value)
        {
        }

        public ReplacePatch(AbstractPatch<TPatchValue> parent, TLocation location, TActionValue value, TActionValue oldValue, IPatchReplaceAction<TPatchValue, TLocation, TActionValue> action) : base(parent, location, value)
        {
            OldActionValue = oldValue;

            _replaceAction = action;
        }

        public override TPatchValue Action()
        {
            return _replaceAction.Execute(Parent, Location, OldActionValue, ActionValue);
        }

        public override bool HasAction
        {
            get { return _replaceAction != null; }
        }

        public override bool HasInverseAction
        {
            get { return _replaceAction != null; }
        }

        public override TPatchValue InverseAction()
        {
            if ((object)default(TPatchValue) == (object)Value)
            {
                _replaceAction.Execute(Parent, Location, ActionValue, OldActionValue);
            }

            // Example with ReplaceTextAction: old "cat" and new "dog" turn "a cat" into "a dog",
            // and the swapped call turns "dog" back into "cat".
            return _replaceAction.Execute(this, Location, ActionValue, OldActionValue);
        }
    }
}
