/*
 * Action contract that takes a patch of XElements, source and target locations, a source property,
 * a target name and two attribute lists. It returns an XElement and outputs the changed elements
 * as tuples of action type, element and value.
 */
namespace Cyravex.Graph
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    using Cyravex.Undo;

    public interface IPatchInsertXElementFromPropertyAction<in TLocation, TActionValue>
    {
        XElement Execute(AbstractPatch<XElement> patch, TLocation sourceLocation, TActionValue sourceProperty,
            TLocation targetLocation, TActionValue targetName,
            IEnumerable<KeyValuePair<TActionValue, object>> attributes,
            IEnumerable<KeyValuePair<TActionValue, object>> additionalAttributes,
            out IEnumerable<Tuple<ActionType, XElement, TActionValue>> changedElements);
    }
}
