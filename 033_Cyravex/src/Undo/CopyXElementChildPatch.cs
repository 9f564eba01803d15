using System;
using System.Diagnostics;
using System.Xml.Linq;

namespace Cyravex.Undo
{
    /// <summary>
    /// Copies a property from each source element to matching target elements, and keeps the last
    /// written property so it can be reversed.
    /// </summary>
    [DebuggerDisplay("ActionValue={ActionValue}, Location={Location}, OldActionValue={OldActionValue}, Value={Value}")]
    public class CopyXElementChildPatch<TLocation, TActionValue> : BasePatch<XElement, TLocation, TActionValue>
    {
        private readonly IPatchCopyXElementChildAction<TLocation, TActionValue> _action;

        /// <summary>
        /// Removes the property recorded by Action. The tuple says whether it was added or changed,
        /// and holds the old text for a change.
        /// </summary>
        private readonly IPatchRemoveAction<XElement, Tuple<ActionType, XElement, string>, string, Tuple<ActionType, XElement, string>> _inverseAction;

        /// <summary>
        /// Set only by Action. It is null until Action has run, and it stays null when no target
        /// matched.
        /// </summary>
        public Tuple<ActionType, XElement, string> TargetElementTuple { get; private set; }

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

        public CopyXElementChildPatch(AbstractPatch<XElement> parent, TLocation sourceLocation, TActionValue sourceProperty, Func<XElement, TActionValue> targetIdentifierSelector, TLocation targetLocation, TActionValue targetProperty, Func<XElement, string, bool> targetSelector, IPatchCopyXElementChildAction<TLocation, TActionValue> action, IPatchRemoveAction<XElement, Tuple<ActionType, XElement, string>, string, Tuple<ActionType, XElement, string>> inverseAction)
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
            Tuple<ActionType, XElement, string> element;

            XElement returnX;
            // The action reports the property element it touched through the out value, so the
            // inverse can find it later.
            returnX = _action.Execute(Parent, Location, ActionValue, TargetIdentifierInSource, TargetLocation, TargetProperty, TargetSelector, out element);
            TargetElementTuple = element;
            return returnX;
        }

        public override bool HasAction { get { return _action != null; } }

        public override bool HasInverseAction { get { return _inverseAction != null; } }

        public override XElement InverseAction()
        {
            Tuple<ActionType, XElement, string> element;

            if (null == Value)
            {
                return _inverseAction.Execute(Parent, TargetElementTuple, null, out element);
            }
            return _inverseAction.Execute(Parent, TargetElementTuple, null, out element);
        }
    }
}
