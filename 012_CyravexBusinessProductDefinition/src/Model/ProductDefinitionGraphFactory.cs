namespace Cyravex.Business.ProductDefinition.Model {
    using Cyravex.Business.ProductDefinition.Model.Associations;
    using Cyravex.Business.ProductDefinition.Model.Structure;
    using Cyravex.FrameworkExtension.Graph;
    using Cyravex.Graph;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Die <c>ProductDefinitionGraphFactory</c>-Klasse ist eine spezielle Factory, 
    /// um einen <see cref="ProductDefinitionGraph"/> zu erstellen.
    /// </summary>
    /// <seealso cref="Cyravex.FrameworkExtension.Graph.XGraphFactory" />
    public class ProductDefinitionGraphFactory : XGraphFactory {
        #region Static Fields

        /// <summary>
        /// Der Zwischenspeicher für die zu extrahierenden Objekte.
        /// </summary>
        private static readonly GraphElementFactoryCache<GraphElementFactory> GraphElementFactoryCache = new GraphElementFactoryCache<GraphElementFactory>(System.Reflection.Assembly.GetAssembly(typeof(ProductDefinitionGraphFactory)).GetTypes(), (t, p) => new GraphElementFactory(t, p));

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ProductDefinitionGraphFactory"/>-Klasse.
        /// </summary>
        /// <param name="productLevel">Der zu verwendende Produktlevel.</param>
        public ProductDefinitionGraphFactory(ProductLevels productLevel) {
            this.ProductLevel = productLevel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Der zu verwendende Produktlevel.
        /// </summary>
        public ProductLevels ProductLevel { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Klont den Graphen.
        /// </summary>
        /// <param name="source">Der zu kopierende Graph.</param>
        /// <param name="target">Der Ziel-Graph.</param>
        /// <returns>Der neue Graph.</returns>
        public override IXGraph CloneGraph(IXGraph source, IXGraph target) {
            // The base clone copies nodes and edges; the loop below then rebuilds each option's
            // Value and UserValue so their OptionValue references point to nodes of the new graph
            // instead of the source graph.
            IXGraph newGraph = base.CloneGraph(source, target);

            // Options are matched by Id between source and copy, so the clone must keep node Ids
            // unchanged; a missing Id throws KeyNotFoundException at the lookup below.
            Dictionary<string, Option> oldOptions = ((IXGraph<IXGraph, IXNode, IXEdge>)source).Nodes.OfType<Option>().ToDictionary(option => option.Id, option => option);
            // This map covers all nodes, not only options, because CloneValue resolves OptionValue
            // nodes by Id. Duplicate Ids in the copy make ToDictionary throw.
            Dictionary<string, IXNode> newOptions = ((IXGraph<IXGraph, IXNode, IXEdge>)newGraph).Nodes.ToDictionary(option => option.Id, option => option);

            foreach (Option newOption in ((IXGraph<IXGraph, IXNode, IXEdge>)newGraph).Nodes.OfType<Option>()) {
                Option oldOption = oldOptions[newOption.Id];
                if (oldOption.Value is null && oldOption.Value is null)
                    continue;

                Value newOptionValue = CloneValue(newOptions, oldOption.Value);
                newOption.Value = newOptionValue;

                // UserValue is only replaced when the source has one; otherwise the copied one
                // stays in place.
                if (oldOption.UserValue is not null) {
                    Value newOptionUserValue = CloneValue(newOptions, oldOption.UserValue);
                    // Assigning UserValue marks it as user-set; ResetUserValue stores the value
                    // without that mark, so HasUserValue in the copy matches the source.
                    if (oldOption.HasUserValue) {
                        newOption.UserValue = newOptionUserValue;
                    } else {
                        newOption.ResetUserValue(newOptionUserValue);
                    }
                }
            }

            return newGraph;
        }

        /// <summary>
        /// Erstellt eine neue Kante aus den angegebenen Eigenschaften.
        /// </summary>
        /// <param name="properties">Die Eigenschaften der Kante.</param>
        /// <returns>Die neue Kante.</returns>
        public override IXEdge CreateEdge(IDictionary<string, object> properties) {
            // Returns null if the "Type" entry names an element that is not an edge.
            return CreateGraphElement(properties) as IXEdge;
        }

        /// <summary>
        /// Erstellt eine neue <see cref="T:ProductDefinitionGraph"/>.
        /// </summary>
        /// <returns>
        /// Der neue Graph.
        /// </returns>
        public override IXGraph CreateGraph() {
            // The graph takes the factory's product level, so every graph created or cloned here
            // shares that level.
            return new ProductDefinitionGraph(this.ProductLevel);
        }

        /// <summary>
        /// Erstellt einen neuen Knoten aus den angegebenen Eigenschaften.
        /// </summary>
        /// <param name="properties">Die Eigenschaften des Knotens.</param>
        /// <returns>Der neue Knoten.</returns>
        public override IXNode CreateNode(IDictionary<string, object> properties) {
            // Returns null if the "Type" entry names an element that is not a node.
            return CreateGraphElement(properties) as IXNode;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a fresh Value with the same string and with list and single references mapped by
        /// Id into the copy. Each referenced Id must exist in newOptions, and the cast fails if
        /// that node is not an OptionValue.
        /// </summary>
        private static Value CloneValue(IReadOnlyDictionary<string, IXNode> newOptions, Value oldValue) {
            var newValue = new Value(oldValue.StringValue);
            if (oldValue.ListValue != null) {
                newValue.ListValue = oldValue.ListValue.Select(ov => (OptionValue) newOptions[ov.Id]).ToList();
            }

            if (oldValue.OptionValue != null) {
                newValue.OptionValue = (OptionValue) newOptions[oldValue.OptionValue.Id];
            }

            return newValue;
        }

        /// <summary>
        /// The "Type" entry selects the element factory from the cache built over all types of this
        /// assembly; a missing key fails with FactoryException and a null value fails at ToString.
        /// </summary>
        private static IGraphElement CreateGraphElement(IDictionary<string, object> properties) {
            if (properties == null)
                throw new ArgumentNullException(nameof(properties));

            KeyValuePair<string, object> type = properties.FirstOrDefault(kvp => kvp.Key == "Type");
            if (type.Key == null)
                throw new FactoryException("Type not defined");

            string value = type.Value.ToString();
            GraphElementFactory factory = GraphElementFactoryCache.GetGraphElementFactory(value);

            return factory.Create(properties);
        }

        #endregion
    }
}
