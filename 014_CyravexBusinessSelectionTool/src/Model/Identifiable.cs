using System.Runtime.Serialization;
using Cyravex.Business.Model;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// Diese Klasse stellt eine Basisklasse eines Knotens im SolutionGraph dar.
    /// </summary>
    public class Identifiable : Node, IBusinessObject
    {
        public Identifiable()
            : base()
        {
        }

        protected Identifiable(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Reads or writes a property by name, as GetProperty and SetProperty do.
        /// </summary>
        public object this[string propertyName]
        {
            get { return GetProperty(propertyName); }
            set { SetProperty(propertyName, value); }
        }

        public override object Clone()
        {
            // The clone has exactly this base type, so a derived class that does not override
            // Clone loses its subtype.
            Identifiable cloned = new Identifiable();
            CopyPropertiesTo(cloned);
            return cloned;
        }
    }
}
