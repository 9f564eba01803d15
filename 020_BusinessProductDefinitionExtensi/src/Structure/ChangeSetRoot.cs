/*
 * Abstract base of the objects hung under a ChangeSet; AddChangeSetRoots and GetChangeSetRoots
 * accept only its subtypes. It adds nothing beyond InputElement.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using Cyravex.Business.ProductDefinition.Model.BaseObjects;

    [System.Serializable]
    [DebuggerDisplay("Type={Type}")]
    public abstract class ChangeSetRoot : InputElement
    {
        protected ChangeSetRoot()
        {
        }

        protected ChangeSetRoot(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
