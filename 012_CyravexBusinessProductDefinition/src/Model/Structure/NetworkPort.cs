  /*
   * Adds a persistent PlugTypeGroup string to ProductDefinitionElement and offers two
   * constructors.
   */
  namespace Cyravex.Business.ProductDefinition.Model.Structure {

    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using Cyravex.Business.ProductDefinition.Model.Structure;
    using Cyravex.Graph;

    /// <summary>
    /// Repräsentiert einen Netzwerkport für die Portdefinition.
    /// </summary>
    public class NetworkPort : ProductDefinitionElement {
        /// <summary>
        /// The name constructor sets DefaultActive, DefaultVisible and Delivery to true.
        /// </summary>
        public NetworkPort(string name)
            : base(name) {
            this.DefaultActive = true;
            this.DefaultVisible = true;
            this.Delivery = true;
        }

        /// <summary>
        /// Passes an empty name and leaves those three values as the base constructor sets them.
        /// </summary>
        public NetworkPort(string typeName, bool initializeId)
            : base(string.Empty, typeName, initializeId) {}

        [PersistentAttribute]
        public string PlugTypeGroup {
            get;
            set;
        }
    }
}
