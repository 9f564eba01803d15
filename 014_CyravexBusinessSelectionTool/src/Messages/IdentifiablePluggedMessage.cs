/*
 * Announces that one identifiable was plugged into another. Both are handed to the base as a
 * two-element list, plug object first and target second, and are also kept in dedicated
 * properties.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Cyravex.Business.Messages;

namespace Cyravex.Business.SelectionTool.Messages
{
    [DebuggerDisplay("PlugObject={PlugObject}, Target={Target}")]
    public class IdentifiablePluggedMessage : IdentifiableMessage
    {
        public IdentifiablePluggedMessage(object sender, IIdentifiable<string> plugObject, IIdentifiable<string> target) : 
            base(sender, new List<IIdentifiable<string>> { plugObject, target })
        {
            // Private setters leave the two references fixed once the constructor has run.
            PlugObject = plugObject;
            Target = target;
        }

        public IIdentifiable<string> PlugObject
        {
            get; private set;
        }

        public IIdentifiable<string> Target
        {
            get; private set;
        }
    }
}
