namespace Cyravex.Undo
{
    /// <summary>
    /// This interface copies a child element of xml element to another xml element.
    /// </summary>
    /// <typeparam name="TLocation">The type of the location.</typeparam>
    /// <typeparam name="TActionValue">The type of the action value.</typeparam>
    public interface IPatchCopyXElementChildAction<in TLocation, in TActionValue>
    {
        /// <summary>
        /// Source and target share TLocation. targetIdPredicate tests an element against a string,
        /// and the out sequence returns one tuple of an ActionType, an XElement and a string per write.
        /// </summary>
        System.Xml.Linq.XElement Execute(AbstractPatch<System.Xml.Linq.XElement> patch, TLocation sourcelocation,
            TActionValue sourceChildElement, System.Func<System.Xml.Linq.XElement, TActionValue> targetIdentifierInSource,
            TLocation targetLocation,
            TActionValue targetChildElement, System.Func<System.Xml.Linq.XElement, string, bool> targetIdPredicate,
            out System.Collections.Generic.IEnumerable<System.Tuple<ActionType, System.Xml.Linq.XElement, string>> targetElementTuple);
    }
}
