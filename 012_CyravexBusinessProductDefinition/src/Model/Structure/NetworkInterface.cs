  /*
   * Holds a persistent NetworkType and Text string on top of ProductDefinitionElement, with two
   * ways to construct it.
   */
  namespace Cyravex.Business.ProductDefinition.Model.Structure {

    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using Cyravex.Business.ProductDefinition.Model.Structure;
    using Cyravex.Graph;

    /// <summary>
    /// Repräsentiert einen Netzwerkschnittstelle für die Portdefinition.
    /// </summary>
    public class NetworkInterface : ProductDefinitionElement {
        /// <summary>
        /// The name constructor sets DefaultActive, DefaultVisible and Delivery to true.
        /// </summary>
        public NetworkInterface(string name)
            : base(name) {
            this.DefaultActive = true;
            this.DefaultVisible = true;
            this.Delivery = true;
        }

        /// <summary>
        /// Passes an empty name and skips those three assignments, so they stay as the base
        /// constructor leaves them.
        /// </summary>
        public NetworkInterface(string typeName, bool initializeId)
            : base(string.Empty, typeName, initializeId) {}

        [PersistentAttribute]
        public string NetworkType {
            get;
            set;
        }

        [PersistentAttribute]
        public string Text {
            get;
            set;
        }
    }
}
