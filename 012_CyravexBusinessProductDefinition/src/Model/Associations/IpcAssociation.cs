/*
 * Defines an association type that adds no members of its own; it only exposes the three base
 * constructors.
 */
namespace Cyravex.Business.ProductDefinition.Model.Associations
{
    using System;
    using System.Runtime.Serialization;
    
    [Serializable]
    #pragma warning disable
    public class IpcAssociation : IdentifiableAssociation
    {
        public IpcAssociation()
        {
        }

        public IpcAssociation(String typeName, Boolean initializeId)
            : base(typeName, initializeId)
        {
        }

        protected IpcAssociation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
