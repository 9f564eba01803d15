/*
 * The node type that GetChangeSet looks for among root nodes. It is an InputElement built with a
 * name and adds nothing beyond its constructors.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using Cyravex.Business.ProductDefinition.Model.BaseObjects;

    [System.Serializable]
    [DebuggerDisplay("Type={Type}, Name={Name}")]
    public class ChangeSet : InputElement
    {
        public ChangeSet(string name)
            : base(name)
        {
        }

        protected ChangeSet(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
