/*
 * Base for selection messages: wraps one identifiable or a sequence of them in the
 * IdentifiableMessage base, from which subclasses derive typed views.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Cyravex.Business.Messages;

namespace Cyravex.Business.SelectionTool.Messages
{
    /// <summary>
    /// Shows the Identifiables collection in the debugger.
    /// </summary>
    [DebuggerDisplay("Identifiables={Identifiables}")]
    public class IdentifiableSelectedMessage : IdentifiableMessage
    {
        public IdentifiableSelectedMessage(object sender, IIdentifiable<string> identifiable) : base(sender, identifiable) {}

        public IdentifiableSelectedMessage(object sender, IEnumerable<IIdentifiable<string>> identifiables) : base(sender, identifiables) {}
    }
}
