using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.Undo
{
    /// <summary>
    /// Copies a property from each source element to matching target elements, and keeps every
    /// written property so they can be reversed.
    /// </summary>
    [DebuggerDisplay("ActionValue={ActionValue}, Location={Location}, OldActionValue={OldActionValue}, Value={Value}")]
    public class CopyXElementChildPatch<TLocation, TActionValue> : BasePatch<XElement, TLocation, TActionValue>
    {
        private readonly IPatchCopyXElementChildAction<TLocation, TActionValue> _action;

        /// <summary>
        /// Rolls back the properties recorded by Action. Each tuple says whether it was added or
        /// changed, and holds the old text for a change.
        /// </summary>
        private readonly IPatchRollbackChangesAction<XElement, IEnumerable<Tuple<ActionType, XElement, string>>, string> _inverseAction;

        /// <summary>
        /// Set only by Action. It is null until Action has run, and it is empty when no target
        /// matched.
        /// </summary>
        public IEnumerable<Tuple<ActionType, XElement, string>> TargetElementTuple { get; private set; }

        /// <summary>
        /// Reads the id from a source element. Target children whose id passes TargetSelector
        /// receive the copied value.
        /// </summary>
        public Func<XElement, TActionValue> TargetIdentifierInSource { get; protected set; }

        public TLocation TargetLocation { get; protected set; }

        public TActionValue TargetProperty { get; protected set; }

        public Func<XElement, string, bool> TargetSelector;

        public CopyXElementChildPatch(XElement value)
            : base(value)
        {
        }

        public CopyXElementChildPatch(AbstractPatch<XElement> parent, TLocation sourceLocation, TActionValue sourceProperty, Func<XElement, TActionValue> targetIdentifierSelector, TLocation targetLocation, TActionValue targetProperty, Func<XElement, string, bool> targetSelector, IPatchCopyXElementChildAction<TLocation, TActionValue> action, IPatchRollbackChangesAction<XElement, IEnumerable<Tuple<ActionType, XElement, string>>, string> inverseAction)
            : base(parent, sourceLocation, sourceProperty)
        {
            TargetIdentifierInSource = targetIdentifierSelector;
            TargetLocation = targetLocation;
            TargetProperty = targetProperty;
            TargetSelector = targetSelector;

            _action = action;
            _inverseAction = inverseAction;
        }

        public override XElement Action()
        {
            IEnumerable<Tuple<ActionType, XElement, string>> element;

            XElement returnX;
            // The action reports the property elements it touched through the out value, so the
            // inverse can find them later.
            returnX = _action.Execute(Parent, Location, ActionValue, TargetIdentifierInSource, TargetLocation, TargetProperty, TargetSelector, out element);
            TargetElementTuple = element;
            return returnX;
        }

        public override bool HasAction { get { return _action != null; } }

        public override bool HasInverseAction { get { return _inverseAction != null; } }

        public override XElement InverseAction()
        {
            // The writes are undone last first, so a property written twice gets its first value back.
            if (null == Value)
            {
                return _inverseAction.Execute(Parent, TargetElementTuple.Reverse(), null);
            }
            return _inverseAction.Execute(Parent, TargetElementTuple.Reverse(), null);
        }
    }
}
