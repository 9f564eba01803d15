/*
 * Graph edge type for the selection-tool model, serializable and shown in the debugger by its type
 * and by the id, name and type of both end nodes. It relies on Edge for storage and on
 * CopyPropertiesTo for copying.
 */
using System.Runtime.Serialization;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
	[System.Serializable]
	[System.Diagnostics.DebuggerDisplay("Type={Type}, Source(Id={Source.Id}, Name={Source.Name}, Type={Source.Type}), Target(Id={Target.Id}, Name={Target.Name}, Type={Target.Type})")]
    public class IdentifiableAssociation : Edge
	{
		public IdentifiableAssociation()
            : base()
        {
        }

        protected IdentifiableAssociation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Creates a fresh association and copies the properties onto it, so the clone is of the
        /// base type even when called on a subclass.
        /// </summary>
        public override object Clone()
        {
            IdentifiableAssociation cloned = new IdentifiableAssociation();
            CopyPropertiesTo(cloned);
            return cloned;
        }
	}
}
