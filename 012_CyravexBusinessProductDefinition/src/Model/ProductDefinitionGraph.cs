/*
 * Keeps a product definition as a typed graph. One ProductDefinition node roots the graph, and
 * groups, options, option values, articles, article mappings, slot types, graphics, prices,
 * network elements and conditioned actions hang below it. The links are association edges whose
 * type and Aggregation (Composite or Association) decide which queries see them. The public Add
 * methods check their arguments and then pass through a few private Add overloads, which build or
 * fill an edge, stamp ProductLevel into DefinedIn and hand the edge to the base graph. Most
 * queries start from GetProductDefinition, so AddProductDefinition must run before anything else
 * is attached. Rules such as one article per ArticleOptionValue, one container per ArticleMapping
 * and one selected product type are kept by the Add and Delete methods, and the getters enforce
 * them by throwing.
 */
namespace Cyravex.Business.ProductDefinition.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text.RegularExpressions;

    using Cyravex.Business.ProductDefinition.Helper;
    using Cyravex.Business.ProductDefinition.Model.AccessoryMatrix;
    using Cyravex.Business.ProductDefinition.Model.Article;
    using Cyravex.Business.ProductDefinition.Model.Associations;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
    using Cyravex.Business.ProductDefinition.Model.Graphics;
    using Cyravex.Business.ProductDefinition.Model.Ipc;
    using Cyravex.Business.ProductDefinition.Model.Prices;
    using Cyravex.Business.ProductDefinition.Model.Sirius;
    using Cyravex.Business.ProductDefinition.Model.Structure;
    using Cyravex.FrameworkExtension.Graph;
    using Cyravex.Graph;
    using Cyravex.Graph.Algorithms;

    using Group = Cyravex.Business.ProductDefinition.Model.Structure.Group;

    /// <summary>
    /// Graph type for one product definition, built on XGraph and exposing the
    /// IProductDefinitionGraph operations. It is marked serializable and has the protected
    /// serialization constructor below, so instances can go through runtime serialization. Clone
    /// does not copy memberwise; it rebuilds a fresh graph through ProductDefinitionGraphFactory.
    /// </summary>
    [Serializable]
    public class ProductDefinitionGraph : XGraph, IProductDefinitionGraph
    {
        #region Construction and Destruction

        /// <summary>
        /// Creates an empty graph. productLevel is what every later private Add writes into
        /// DefinedIn, so it has to be right before any node or edge is added through those helpers.
        /// </summary>
        public ProductDefinitionGraph(ProductLevels productLevel)
        {
            this.ProductLevel = productLevel;
        }

        /// <summary>
        /// Serialization constructor. It passes info and context to the XGraph base constructor and
        /// sets nothing itself; ProductLevel is not assigned here.
        /// </summary>
        protected ProductDefinitionGraph(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Level written into DefinedIn on each IdentifiableAssociation edge and each InputElement
        /// target that passes through the private Add helpers or AddArticleOption. Some methods
        /// write the fixed ProductLevels.ProductType instead, whatever this value is:
        /// AddArticleMappingConnection, ConnectArticleMappingToSlotType and
        /// CreateNewSlotTypesAssociationIfNotExists. Clone carries it over to the new graph.
        /// </summary>
        public ProductLevels ProductLevel { get; set; }

        #endregion

        #region Methods
     
        #region General

        /// <summary>
        /// Links source to each target with its own Composite DefaultAssociation by calling the
        /// non-generic single-target overload. Overload resolution picks that overload because the
        /// third argument is an AggregationType, not an edge. Typed arrays such as Article[] or
        /// Group[] reach this method through IEnumerable covariance. Only source is checked for
        /// existence, not the targets. An empty sequence adds nothing.
        /// </summary>
        private void Add(IXNode source, IEnumerable<IXNode> targets)
        {
            if (!this.ExistsNode(source))
            {
                throw new ProductDefinitionGraphException("Source node does not exist");
            }

            foreach (var target in targets)
            {
                this.Add(source, target, AggregationType.Composite);
            }
        }

        /// <summary>
        /// Generic multi-target variant. It creates one T per target with Activator.CreateInstance,
        /// so T needs a public parameterless constructor. Aggregation is written only when the edge
        /// is an XEdge, because IXEdge does not expose it. DefinedIn is set here and again by the
        /// three-argument Add that receives the edge. That overload also stamps InputElement
        /// targets, so targets end up with ProductLevel as in the single-target paths.
        /// </summary>
        private void Add<T>(IXNode source, IEnumerable<IXNode> targets, AggregationType aggregation)
            where T : IXEdge
        {
            if (!this.ExistsNode(source))
            {
                throw new ProductDefinitionGraphException("Source node does not exist");
            }

            foreach (var target in targets)
            {
                var edge = Activator.CreateInstance<T>();
                edge.Source = source;
                edge.Target = target;

                if (edge is XEdge)
                {
                    (edge as XEdge).Aggregation = aggregation;
                }

                if (edge is IdentifiableAssociation)
                {

                    (edge as IdentifiableAssociation).DefinedIn = this.ProductLevel;
                }

                this.Add(source, target, edge);
            }
        }

        /// <summary>
        /// Single-target path used by most public Add methods. It builds a DefaultAssociation that
        /// carries the given aggregation and ProductLevel and passes it to AddNode. An InputElement
        /// target gets ProductLevel in DefinedIn before the edge is created.
        /// </summary>
        private void Add(IXNode source, IXNode target, AggregationType aggregation)
        {
            if (!this.ExistsNode(source))
            {
                throw new ProductDefinitionGraphException("Source node does not exist");
            }

            if (target is InputElement)
            {

                (target as InputElement).DefinedIn = this.ProductLevel;
            }

            var edge = new DefaultAssociation { Source = source, Target = target, Aggregation = aggregation, DefinedIn = this.ProductLevel };
            this.AddNode(edge);
        }

        /// <summary>
        /// Same as the non-generic single-target overload, except that T chooses the edge type. T
        /// must derive from XEdge so Aggregation can be set directly, and it must have a public
        /// parameterless constructor for Activator.CreateInstance. Source and Target are assigned
        /// last, just before the edge goes to AddNode.
        /// </summary>
        private void Add<T>(IXNode source, IXNode target, AggregationType aggregation)
            where T : XEdge
        {
            if (!this.ExistsNode(source))
            {
                throw new ProductDefinitionGraphException("Source node does not exist");
            }

            var edge = Activator.CreateInstance<T>();
            edge.Aggregation = aggregation;

            if (edge is IdentifiableAssociation)
            {

                (edge as IdentifiableAssociation).DefinedIn = this.ProductLevel;
            }

            if (target is InputElement)
            {

                (target as InputElement).DefinedIn = this.ProductLevel;
            }

            edge.Source = source;
            edge.Target = target;
            this.AddNode(edge);
        }

        /// <summary>
        /// Takes an edge the caller has already built with its own constructor arguments, such as
        /// an Operand, MappingAssociation or PriceOperationAssociation. It only fills in Source,
        /// Target and DefinedIn before passing the edge to AddNode, so the edge keeps its own
        /// Aggregation. Unlike the other overloads it does not check that source exists. The
        /// target's DefinedIn is stamped after AddNode.
        /// </summary>
        private void Add<T>(IXNode source, IXNode target, T edge)
            where T : IXEdge
        {
            edge.Source = source;
            edge.Target = target;

            if (edge is IdentifiableAssociation)
            {

                (edge as IdentifiableAssociation).DefinedIn = this.ProductLevel;
            }

            this.AddNode(edge);

            if (target is InputElement)
            {
                (target as InputElement).DefinedIn = this.ProductLevel;
            }
        }

        #endregion

        #region AccessoryMatrix

        /// <summary>
        /// Hangs each expression below the conditioned action with a Composite ActionAssociation.
        /// GetActionExpressions and the private GetConditionedAction(ActionExpression) read this
        /// link back. If no expressions are passed, the params array is empty and nothing is added.
        /// </summary>
        public void AddActionExpressions(ConditionedAction conditionedAction, params ActionExpression[] actionExpression)
        {
            foreach (var expression in actionExpression)
            {
                this.Add<ActionAssociation>(conditionedAction, expression, AggregationType.Composite);
            }
        }

        /// <summary>
        /// Rejects a null array and a parent that is not in the graph. It then attaches each
        /// article below the parent with a Composite DefaultAssociation through the multi-target
        /// Add.
        /// </summary>
        public void AddArticle(InputElement parent, params Article.Article[] articles)
        {
            if (null == articles)
            {
                throw new ArgumentNullException("articles");
            }

            if (!this.ExistsNode(parent))
            {
                throw new ProductDefinitionGraphException("parent node does not exist");
            }

            this.Add(parent, articles);
        }

        /// <summary>
        /// Article groups always sit directly below the product definition. The root is looked up
        /// first, so AddProductDefinition must already have been called.
        /// </summary>
        public void AddArticleGroup(ArticleGroup articleGroup)
        {
            if (null == articleGroup)
            {
                throw new ArgumentNullException("articleGroup");
            }

            var productDefinition = this.GetProductDefinition();

            if (!this.ExistsNode(productDefinition))
            {
                throw new ProductDefinitionGraphException("productDefinition node does not exist");
            }

            this.Add<IdentifiableAssociation>(productDefinition, articleGroup, AggregationType.Composite);
        }

        /// <summary>
        /// Builds the connection without the ArticleMappingType checks of
        /// AddAssociationBetweenArticleMappings and passes it to NodeHelper.AddEdge instead of the
        /// graph's AddNode. DefinedIn is always ProductLevels.ProductType. The associatedName set
        /// here is what DeleteArticleMappingConnection and GetAttachedAccessoryMappings compare
        /// against later.
        /// </summary>
        public void AddArticleMappingConnection(ArticleMapping moduleMapping, ArticleMapping accessoryMapping, string associatedName)
        {
            var association = new ArticleMappingConnection
            {
                Source = moduleMapping,
                Target = accessoryMapping,
                DefinedIn = ProductLevels.ProductType,
                AssociatedValueName = associatedName
            };

            NodeHelper.AddEdge(association);
        }

        /// <summary>
        /// Places the container directly below the product definition with a Composite
        /// DefaultAssociation. CreateOrGetContainer uses this method to attach any container it has
        /// to create.
        /// </summary>
        public void AddArticleMappingContainer(ArticleMappingContainer articleMappingContainer)
        {
            this.Add(
                this.GetProductDefinition(), 
                articleMappingContainer, 
                AggregationType.Composite);
        }

        /// <summary>
        /// Hangs the mappings below the container with Composite DefaultAssociations.
        /// GetContainerForArticleMapping expects exactly one such incoming container edge per
        /// mapping. A mapping added to a second container therefore makes that lookup throw.
        /// </summary>
        public void AddArticleMappings(ArticleMappingContainer articleMappingContainer, params ArticleMapping[] articleMappings)
        {
            if (null == articleMappings)
            {
                throw new ArgumentNullException("articleMappings");
            }

            if (null == articleMappingContainer)
            {
                throw new ArgumentNullException("articleMappingContainer");
            }

            this.Add(articleMappingContainer, articleMappings);
        }

        /// <summary>
        /// Liefert Zuordnung Options-Auswahl-Wert auf Artikel
        /// z.B. Baugröße 1, 30A, 160A
        /// Auch im Katalog angezeigt als "Unser Angebot Hauptkomponenten"
        /// </summary>
        public void AddArticleOption(ArticleOption option, params Tuple<Article.Article, ArticleOptionValue>[] articles)
        {
            // In each tuple, Item2 is the ArticleOptionValue and Item1 is the Article. Two edges
            // are built: a Composite DefaultAssociation from the option to the value, and an
            // Association-aggregation CountAssociation from the value to the article. The
            // CountAssociation's Count is not set here.
            // GetOrderedArticles(ProductDefinitionElement) repeats the article Count times.
            foreach (var article in articles)
            {
                var association = new DefaultAssociation 
                                { 
                                    Source = option,
                                    Target = article.Item2, 
                                    Aggregation = AggregationType.Composite, 
                                    DefinedIn = this.ProductLevel
                                };

                var countAssociation = new CountAssociation 
                                       { 
                                           Source = article.Item2,
                                           Target = article.Item1, 
                                           Aggregation = AggregationType.Association, 
                                           DefinedIn = this.ProductLevel 
                                       };

                // The value node is registered through InternalAddNode. Each edge is then attached
                // to both of its endpoints with UncheckedAddEdge, rather than passed to AddNode as
                // the private Add helpers do. This method does not add the option or the article
                // node to the graph.
                this.InternalAddNode(article.Item2, false);
                option.UncheckedAddEdge(association);
                article.Item2.UncheckedAddEdge(association);
                article.Item2.UncheckedAddEdge(countAssociation);
                article.Item1.UncheckedAddEdge(countAssociation);
                // DefinedIn is set on the value by hand, because this path skips the private Add
                // helpers that normally set it.
                article.Item2.DefinedIn = this.ProductLevel;
            }
        }

        /// <summary>
        /// Mappings from Accessory to Module and vice versa can be 1:N or N:1 - a connection between two mapping elements established.
        /// </summary>
        public void AddAssociationBetweenArticleMappings(ArticleMapping module, ArticleMapping accessory, string associatedName = null)
        {
            if (null == module)
            {
                throw new ArgumentNullException("module");
            }

            if (null == accessory)
            {
                throw new ArgumentNullException("accessory");
            }

            // The direction is fixed: the source must be ArticleMappingType.M and the target
            // ArticleMappingType.A. Swapped arguments are rejected, not reversed. Unlike
            // AddArticleMappingConnection, this edge carries this graph's ProductLevel and goes
            // through AddNode. A second identical call adds a second edge, and
            // DeleteArticleMappingConnection for that pair would then throw from Single.
            if ((ArticleMappingType.M != module.ArticleMappingType) || (accessory.ArticleMappingType != ArticleMappingType.A))
            {
                throw new InvalidOperationException("Edge kann only exists between ModuleMapping and AccessoryMapping.");
            }

            var edge = new ArticleMappingConnection
                            { 
                                DefinedIn = this.ProductLevel, 
                                Source = module, 
                                Target = accessory,
                                AssociatedValueName = associatedName
                            };

            AddNode(edge);
        }

        [Obsolete("Diese Funktion ist veraltet und wird demnächst durch eine Merge Funktion ersetzt")]
        public void AddClonedSubGraph(IXGraph clonedGraph, IXEdge edge)
        {
            // Prepares a cloned sub-graph so that it can be attached below the given edge. Nodes
            // and edges that are not already in this graph get fresh keys from KeyGenerator, and
            // the edge is then pointed at the clone's root.
            if (null == clonedGraph)
            {
                throw new ArgumentNullException("clonedGraph");
            }

            if (!(clonedGraph is XGraph))
            {
                throw new ProductDefinitionGraphException("subgraph is not of type XGraph");
            }

            if (null == edge)
                throw new ArgumentNullException("edge");

            // Only the first root of the cloned graph is used. A cloned graph without roots leaves
            // everything unchanged, including edge.Target.
            var clonedGraphRoot = clonedGraph.RootNodes.FirstOrDefault();
            if (null == clonedGraphRoot)
            {
                return;
            }

            // generate new key for clonedGraph.Nodes, but not for its children
            var newNodes = clonedGraph.Nodes.Where(node => this.Nodes.All(n => n != node));
            // newNodes is lazy, so the membership test runs during this loop. Nodes are compared
            // through the IXNode interface, which means by reference. A cloned node that is a
            // different object from every node here gets a new key, even if its Id matches an
            // existing one.
            foreach (var newNode in newNodes)
            {
                newNode.Id = KeyGenerator.GenerateKey();
            }

            // generate new key for clonedGraph.Edges, which existing nodes points to
            foreach (var clonedEdge in (clonedGraph as XGraph).Edges.ToList())
            {
                // A cloned edge keeps its Id only when this graph already holds an edge equal to
                // it by ==. The ToList snapshot fixes the set of cloned edges before their keys
                // change.
                var existingEdge = this.Edges.FirstOrDefault(edge1 => edge1 == clonedEdge);
                if (null == existingEdge)
                {
                    clonedEdge.Id = KeyGenerator.GenerateKey();
                }
            }

            // Points the caller's edge at the cloned root. This method does not add the edge, the
            // cloned nodes or the cloned edges to this graph.
            edge.Target = clonedGraphRoot;
        }

        /// <summary>
        /// Nests an action inside a group with a Composite IdentifiableAssociation. Unlike the
        /// root-level overload, it does not check for null or for MappingMode.
        /// </summary>
        public void AddConditionedAction(ConditionedAction conditionedAction, ConditionedActionGroup parentGroup)
        {
            this.Add<IdentifiableAssociation>(parentGroup, conditionedAction, AggregationType.Composite);
        }

        /// <summary>
        /// Root-level variant: the action goes directly below the product definition. A null action
        /// raises NullReferenceException, not ArgumentNullException. An action whose MappingMode is
        /// MappingMode.None is refused before anything is added.
        /// </summary>
        public void AddConditionedAction(ConditionedAction conditionedAction)
        {
            if (null == conditionedAction)
            {
                throw new NullReferenceException("Conditioned MergeAction required");
            }

            if (MappingMode.None == conditionedAction.MappingMode)
            {
                throw new ProductDefinitionGraphException("ConditionedAction with MappingMode.None cannot be added to graph");
            }

            var productDefinition = this.GetProductDefinition();
            this.Add<IdentifiableAssociation>(productDefinition, conditionedAction, AggregationType.Composite);
        }

        /// <summary>
        /// Nests one group in another with a Composite IdentifiableAssociation.
        /// GetConditionedActionGroup(ConditionedActionGroup) reads this edge back as the parent
        /// link.
        /// </summary>
        public void AddConditionedActionGroup(ConditionedActionGroup parentGroup, ConditionedActionGroup conditionedActionGroup)
        {
            this.Add<IdentifiableAssociation>(parentGroup, conditionedActionGroup, AggregationType.Composite);
        }

        /// <summary>
        /// Root-level group variant, attached directly below the product definition.
        /// </summary>
        public void AddConditionedActionGroup(ConditionedActionGroup groupToAdd)
        {
            var productDefinition = this.GetProductDefinition();
            this.Add<IdentifiableAssociation>(productDefinition, groupToAdd, AggregationType.Composite);
        }

        /// <summary>
        /// Puts condition expressions below a logical operator with Composite DefaultAssociations.
        /// GetConditionExpressions(LogicalOperator) follows these edges downward and
        /// GetLogicalOperator(ConditionExpression) follows them upward.
        /// </summary>
        public void AddExpressions(LogicalOperator logicalOperator, params ConditionExpression[] expressions)
        {
            this.Add(logicalOperator, expressions);
        }

        /// <summary>
        /// Graphics in Produktdefinition hinzufügen
        /// </summary>
        public void AddGraphic(ProductDefinition productDefinition, params Graphic[] graphics)
        {
            // Checks both arguments and the presence of the root, then adds each graphic with a
            // Composite DefaultAssociation. GetGraphics later finds graphics by node type, not
            // through this edge.
            if (null == graphics)
            {
                throw new ArgumentNullException("graphics");
            }

            if (null == productDefinition)
            {
                throw new ArgumentNullException("productDefinition");
            }

            if (!this.ExistsNode(productDefinition))
            {
                throw new ProductDefinitionGraphException("productDefinition node does not exist");
            }

            this.Add(productDefinition, graphics);
        }

        /// <summary>
        /// Graphic einem Option hinzufügen
        /// </summary>
        public void AddGraphic(Option option, Graphic graphic)
        {
            // The edge from option to graphic has Association aggregation. That is the aggregation
            // GetGraphic filters on when it reads the graphic back.
            if (null == option)
            {
                throw new ArgumentNullException("option");
            }

            if (null == graphic)
            {
                throw new ArgumentNullException("graphic");
            }

            this.Add(option, graphic, AggregationType.Association);
        }

        /// <summary>
        /// Zuweisung von GraphicAreas zu einer Auswahloption
        /// </summary>
        public void AddGraphicArea(Option option, params GraphicArea[] graphicAreas)
        {
            // Each area is placed below the option with its own Composite DefaultAssociation.
            // GetGraphicAreas and GetGraphicOption(GraphicArea) read this link. DeleteGraphicAreas
            // later removes the area nodes themselves.
            if (null == option)
            {
                throw new ArgumentNullException("option");
            }

            if (null == graphicAreas)
            {
                throw new ArgumentNullException("graphicAreas");
            }

            foreach (var graphicArea in graphicAreas)
            {
                this.Add(option, graphicArea, AggregationType.Composite);
            }
        }

        /// <summary>
        /// Liefert Ipc für Produkttypen, z.b. 6SL3210-1SE23-6BA0
        /// </summary>
        public void AddIpcProperties(Group ipcProductTypeGroup, IpcProperties ipcProperties)
        {
            // Only groups flagged ProductType may carry IPC properties. The flag is read from
            // ipcProductTypeGroup directly, so a null group raises NullReferenceException.
            if (!ipcProductTypeGroup.ProductType)
            {
                throw new ProductDefinitionGraphException("Destination group must be a product type");
            }

            this.Add<IpcAssociation>(ipcProductTypeGroup, ipcProperties, AggregationType.Composite);
        }

        /// <summary>
        /// Der Verknuepfungsoperator ist Element genau eines <see cref="Cyravex.Business.ProductDefinition.Model.ConditionedActions.ConditionedAction"> </see> .
        /// Die <see cref="Cyravex.Business.ProductDefinition.Model.ConditionedActions.Condition"> </see> sind dem Verknuepfungsoperator
        /// unterzuordnen.
        /// </summary>
        public void AddLogicalOperator(ConditionedAction action, LogicalOperator @operator)
        {
            // Links the operator with an edge of type Condition, not a DefaultAssociation.
            // GetLogicalOperator(ConditionedAction) returns only the first outgoing
            // LogicalOperator of the action, so it does not see a second operator added here.
            this.Add<Condition>(action, @operator, AggregationType.Composite);
        }

        /// <summary>
        /// Die Verknuepfungsoperatoren sind Element genau eines <see cref="Cyravex.Business.ProductDefinition.Model.ConditionedActions.Expression"> </see> .
        /// Die <see cref="Cyravex.Business.ProductDefinition.Model.ConditionedActions.Condition"> </see> sind den Verknuepfungsoperatoren
        /// unterzuordnen.
        /// </summary>
        public void AddLogicalOperators(LogicalOperator logicalOperator, params LogicalOperator[] operators)
        {
            // Nests operators below an operator with Composite DefaultAssociations.
            // GetConditionedAction(LogicalOperator) climbs these edges upward until it reaches an
            // operator directly under a ConditionedAction.
            // GetConditionExpressions(ConditionedAction) descends them.
            this.Add(logicalOperator, operators);
        }

        /// <summary>
        /// Adds a Edge to a MapperGroup (Association or Family)
        /// </summary>
        public void AddMappingConnection(Group mappingGroup, Group groupToConnect, MappingAssociationModes mode)
        {
            // Preconditions, each an ArgumentException: mappingGroup is not null and is a mapping
            // group, and groupToConnect is a ProductType group that is not itself a mapping group.
            if (mappingGroup == null)
            {
                throw new ArgumentException("MappingGroup can't be null");
            }

            if (!mappingGroup.IsMapping)
            {
                throw new ArgumentException("The group have to be Mapping Group", "mappingGroup");
            }

            if (groupToConnect.IsMapping)
            {
                throw new ArgumentException("Group to connect can't be a mapping Group");
            }

            if (!groupToConnect.ProductType)
            {
                throw new ArgumentException("Group to connect have to be a ProductType Group");
            }

            // A mapping group keeps one MappingAssociation per mode. If an edge of the same mode
            // exists, XGraphHelper.ReplaceEdgeTarget changes its target. Otherwise a new
            // Association-aggregation edge is added. After two calls for the same mode, the group
            // from the second call is the one GetMappingSourceOrTargetForGroup returns.
            var existingEdge = mappingGroup.Edges
                .OfType<MappingAssociation>()
                .FirstOrDefault(edge => edge.MappingAssociationMode == mode);

            if (existingEdge != null)
            {
                XGraphHelper.ReplaceEdgeTarget(this, existingEdge, groupToConnect);
            }
            else
            {
                this.Add(mappingGroup, groupToConnect, new MappingAssociation(mode) { Aggregation = AggregationType.Association });
            }
        }

        /// <summary>
        /// Network interfaces go below a DeliveryElement with Composite IdentifiableAssociations.
        /// GetNetworkInterfaces reads them back sorted.
        /// </summary>
        public void AddNetworkInterface(DeliveryElement parent, params NetworkInterface[] networkInterfaces)
        {
            if (networkInterfaces == null)
            {
                throw new ArgumentNullException("networkInterfaces");
            }

            if (!this.ExistsNode(parent))
            {
                throw new ProductDefinitionGraphException("parent node does not exist");
            }

            this.Add<IdentifiableAssociation>(parent, networkInterfaces, AggregationType.Composite);
        }

        /// <summary>
        /// Same pattern one level lower: ports go below an interface.
        /// </summary>
        public void AddNetworkPort(NetworkInterface parent, params NetworkPort[] networkPorts)
        {
            if (networkPorts == null)
            {
                throw new ArgumentNullException("networkPorts");
            }

            if (!this.ExistsNode(parent))
            {
                throw new ProductDefinitionGraphException("parent node does not exist");
            }

            this.Add<IdentifiableAssociation>(parent, networkPorts, AggregationType.Composite);
        }

        /// <summary>
        /// The operands passed here are edges that already carry Source and Target. Each is added
        /// again with those same endpoints, left operand first. Aggregation, Position and Sorting
        /// stay as the caller set them. This matters because GetOperands filters on Association
        /// aggregation and on Position, and orders by Sorting.
        /// </summary>
        public void AddOperandsToExpression(Operand leftOperand, IEnumerable<Operand> rightOperands)
        {
            if (leftOperand == null)
            {
                throw new ArgumentNullException("leftOperand");
            }

            if (rightOperands == null)
            {
                throw new ArgumentNullException("rightOperands");
            }

            this.Add<Operand>(leftOperand.Source, leftOperand.Target, leftOperand);

            foreach (var rightOperand in rightOperands)
            {
                this.Add<Operand>(rightOperand.Source, rightOperand.Target, rightOperand);
            }
        }

        /// <summary>
        /// Creates a new Operand edge with Composite aggregation. AddOperandsToExpression, by
        /// contrast, keeps whatever aggregation the caller set on the operand.
        /// </summary>
        public void AddOption(Expression expression, Option option)
        {
            this.Add<Operand>(expression, option, AggregationType.Composite);
        }

        /// <summary>
        /// All three option and value overloads create Composite DefaultAssociations.
        /// GetOptionsFromGroup reads the options back ordered by Sorting, and GetGroup(Option)
        /// walks from an option back to its group.
        /// </summary>
        public void AddOptions(Group group, params Option[] options)
        {
            this.Add(group, options);
        }

        public void AddOptions(Group group, IEnumerable<Option> options)
        {
            this.Add(group, options);
        }

        /// <summary>
        /// Values go below an OptionList in the same way. GetOptionListValuesFromOption returns
        /// them sorted, and GetOptionList(OptionListValue) finds the list again.
        /// </summary>
        public void AddOptionValues(OptionList option, IEnumerable<OptionListValue> values)
        {
            this.Add(option, values);
        }

        /// <summary>
        /// Chains a pre-configured IPC below its IPC properties. The chain is product type group,
        /// then IpcProperties, then PreConfiguredIpc, each link a Composite IpcAssociation.
        /// </summary>
        public void AddPreConfiguredIpc(IpcProperties ipcProperties, PreConfiguredIpc preConfiguredIpc)
        {
            this.Add<IpcAssociation>(ipcProperties, preConfiguredIpc, AggregationType.Composite);
        }

        /// <summary>
        /// Liefert <seealso cref="Price"> </seealso>-Elemente zu <seealso cref="InputElement"> </seealso>-Elemente des Katalogdatenmodells,
        /// z.b. Artikel. Hierbei wird eine 1:1-Beziehung hergestellt
        /// </summary>
        public void AddPrice(DeliveryElement targetElement, Price price)
        {
            // The price is attached with a Composite IpcAssociation, the same edge type used for
            // IPC data.
            this.Add<IpcAssociation>(targetElement, price, AggregationType.Composite);
        }

        /// <summary>
        /// Die Preise tragen die Preisreferenz.
        /// Ein Preis besitzt eine <seealso cref="Cyravex.Business.ProductDefinition.Model.Article.Article"> </seealso>, die in der Preisliste des Katalogs zu führen ist
        /// </summary>
        public void AddPriceGroup(PriceGroup priceGroup)
        {
            // Price groups sit directly below the product definition. Elements join a price group
            // through AssignElementToPriceGroup.
            this.Add<IpcAssociation>(this.GetProductDefinition(), priceGroup, AggregationType.Composite);
        }

        /// <summary>
        /// The association is built with priceOp, priceType and the fixed value 1 as constructor
        /// arguments and has Association aggregation. It links the two delivery elements directly
        /// and goes through the three-argument Add, so sourceElement is not checked for existence.
        /// </summary>
        public void AddPriceOperation(DeliveryElement sourceElement, DeliveryElement targetElement, PriceOperation priceOp, PriceType priceType)
        {
            var association = new PriceOperationAssociation(priceOp, priceType, 1) { Aggregation = AggregationType.Association };
            this.Add(sourceElement, targetElement, association);
        }

        /// <summary>
        /// Der Produktbaum beschreibt die komplette Produktstruktur in einem Graphen.
        /// </summary>
        public void AddProductDefinition(ProductDefinition productDefinition, Group defaultGroup)
        {
            // Attaches a first group below the root. AddProductDefinition(ProductDefinition) must
            // already have added the root, or the existence check throws.
            this.Add(productDefinition, defaultGroup, AggregationType.Composite);
        }

        public void AddProductDefinition(ProductDefinition productDefinition)
        {
            // Registers the definition as a root node. Most queries use GetProductDefinition,
            // which returns the first ProductDefinition in Nodes. If a second definition is added,
            // those queries stay on whichever one comes first.
            this.AddRootNode(productDefinition);
        }

        public void AddSelectedProductType(ProductDefinition productDefinition, Group selectedProductType)
        {
            // Any selected-product-type edge on the current root is removed first, so afterwards
            // GetSelectedProductType sees only this selection. The new edge has Association
            // aggregation and IsSelected set to true.
            this.DeleteSelectedProductType();
            var edge = new SelectedProductTypeAssociation { Aggregation = AggregationType.Association, IsSelected = true };
            this.Add<SelectedProductTypeAssociation>(productDefinition, selectedProductType, edge);
        }

        /// <summary>
        /// Nested slot: newSlot becomes a child of parentSlotType through a Composite edge.
        /// HasSlotChildSlots, HasSlotParentSlot and GetAllSlotTypesForCompositeSlot read this edge.
        /// Adding the same slot below a second parent makes HasSlotParentSlot throw.
        /// </summary>
        public void AddSlotType(SlotType parentSlotType, SlotType newSlot)
        {

            if (null == newSlot)
            {
                throw new ArgumentNullException("newSlot");
            }

            if (null == parentSlotType)
            {
                throw new ArgumentNullException("parentSlotType");
            }

            this.Add(parentSlotType, newSlot, AggregationType.Composite);
        }

        /// <summary>
        /// Top-level slot, linked by a Composite edge from the product definition.
        /// GetAllDirectSlotTypes tests for exactly this edge.
        /// </summary>
        public void AddSlotType(SlotType slotType)
        {
            if (null == slotType)
            {
                throw new ArgumentNullException("slotType");
            }
            this.Add(this.GetProductDefinition(), slotType, AggregationType.Composite);
        }

        /// <summary>
        /// All three sub-group overloads create Composite DefaultAssociations. That is the edge
        /// kind GetGroupsFromParent and GetParentGroup look for.
        /// </summary>
        public void AddSubGroups(Group group, IEnumerable<Group> subGroups)
        {
            this.Add(group, subGroups);
        }

        public void AddSubGroups(Group group, params Group[] subGroups)
        {
            this.Add(group, subGroups);
        }

        public void AddSubGroups(ProductDefinition productDefinition, params Group[] subGroups)
        {
            this.Add(productDefinition, subGroups);
        }

        /// <summary>
        /// Each template sub-group gets a TemplateAssociation with only Source and Target set,
        /// passed to NodeHelper.AddEdge. This code sets neither aggregation nor DefinedIn. Because
        /// the edge is not a DefaultAssociation, GetGroupsFromParent and GetParentGroup skip it,
        /// while GetGroupsFromTemplate finds it by its type.
        /// </summary>
        public void AddTemplateSubGroups(Group group, params Group[] subGroups)
        {
            foreach (var subGroup in subGroups)
            {
                var templateAssociation = new TemplateAssociation { Source = group, Target = subGroup };
                NodeHelper.AddEdge(templateAssociation);
            }
        }

        /// <summary>
        /// Root variant: one TemplateAssociation per group, with Composite aggregation and this
        /// graph's ProductLevel, built through the generic multi-target Add.
        /// </summary>
        public void AddTemplateSubGroups(ProductDefinition productDefinition, params Group[] subGroups)
        {
            this.Add<TemplateAssociation>(productDefinition, subGroups, AggregationType.Composite);
        }

        /// <summary>
        /// The translated text hangs below its source element with a Composite
        /// IdentifiableAssociation.
        /// </summary>
        public void AddTranslatedText(InputElement sourceElement, TranslatedTextElement translatedText)
        {
            this.Add<IdentifiableAssociation>(sourceElement, translatedText, AggregationType.Composite);
        }

        /// <summary>
        /// Joining a price group is a reference: an Association-aggregation IpcAssociation from the
        /// element to the group. The group itself hangs below the product definition through a
        /// Composite edge.
        /// </summary>
        public void AssignElementToPriceGroup(DeliveryElement targetElement, PriceGroup priceGroup)
        {
            this.Add<IpcAssociation>(targetElement, priceGroup, AggregationType.Association);
        }

        /// <summary>
        /// Removes only the Association-aggregation Operand edges that leave the expression. The
        /// nodes those operands pointed to stay in the graph.
        /// </summary>
        public void ClearExpression(Expression expression)
        {
            var edgesToRemove = this
                .GetOutgoingEdges(expression, AggregationType.Association)
                .OfType<Operand>();

            this.RemoveEdges(edgesToRemove);
        }

        /// <summary>
        /// A new graph with the same ProductLevel is created by the factory and then filled by
        /// CloneGraph, so the result is a separate graph, not a memberwise copy.
        /// </summary>
        public override object Clone()
        {
            var graphFactory = new ProductDefinitionGraphFactory(ProductLevel);
            var clonedGraph = graphFactory.CreateGraph();
            graphFactory.CloneGraph(this, clonedGraph);
            return clonedGraph;
        }

        public void ConnectArticleMappingToSlotType(ArticleMapping mapping, SlotType slotType)
        {
            if (null == mapping)
            {
                throw new ArgumentNullException("mapping");
            }

            if (null == mapping)
            {
                throw new ArgumentNullException("slotType");
            }

            // The edge is added only when IsArticleMappingConnectedToSlotType returns false, so
            // repeated calls add nothing; that check throws if the pair is already linked more
            // than once. The new edge is a DefaultAssociation whose Type string is set to
            // IdentifiableAssociation, with Association aggregation and DefinedIn fixed to
            // ProductLevels.ProductType. It is passed to NodeHelper.AddEdge.
            if (!IsArticleMappingConnectedToSlotType(mapping, slotType))
            {
                var association = new DefaultAssociation { Source = mapping, Target = slotType, DefinedIn = ProductLevels.ProductType, Aggregation = AggregationType.Association, Type = "IdentifiableAssociation" };
                NodeHelper.AddEdge(association);
            }
        }

        /// <summary>
        /// If GetSlotTypesAssociation already finds an edge for this slot and mapping, nothing
        /// changes, even when name, sorting or geometry differ. Otherwise a SlotTypesAssociation is
        /// built from name, sorting and data.LineGeometry, plus Height, Width, X and Y taken from
        /// data.
        /// </summary>
        public void CreateNewSlotTypesAssociationIfNotExists(ArticleMapping mapping, SlotType slot, string name, int sorting, GeometryData data)
        {
            if (null == mapping)
            {
                throw new ArgumentNullException("mapping");
            }

            if (null == slot)
            {
                throw new ArgumentNullException("slot");
            }

            if (null != this.GetSlotTypesAssociation(slot, mapping))
            {
                return;
            }

            var association = new SlotTypesAssociation(name, sorting, data.LineGeometry)
            {
                Source = mapping,
                Target = slot,
                DefinedIn = ProductLevels.ProductType,
                Aggregation = AggregationType.Association,
                Type = "SlotTypesAssociation",    // sonst unbestimmt
                Height = data.Height,
                Width = data.Width,
                X = data.X,
                Y = data.Y
            };

            NodeHelper.AddEdge(association);
        }

        public ArticleMappingContainer CreateOrGetContainer(ArticleMappingContainerType type)
        {
            // SingleOrDefault allows at most one container per ArticleMappingContainerType. Two
            // containers of the same type make it throw instead of picking one. A missing
            // container is created with the fixed name ArticleMappingContainer and attached below
            // the product definition, so later calls return that same instance.
            var container = this
                .Nodes
                .OfType<ArticleMappingContainer>()
                .SingleOrDefault(c => c.ArticleMappingContainerType == type);

            if (container == null)
            {
                container = new ArticleMappingContainer("ArticleMappingContainer", type);
                this.AddArticleMappingContainer(container);
            }

            return container;
        }

        [Obsolete("Methode der GraphFactory verwenden")]
        public IProductDefinitionGraph CreateSubGraphFromOutgoingEdges(InputElement inputElement)
        {
            return base.CreateSubGraphFromOutgoingEdges(new ProductDefinitionGraph(ProductLevels.Mapping), inputElement) as IProductDefinitionGraph;
        }

        /// <summary>
        /// Removes the article node after checking that it exists. A missing node raises
        /// GraphException, not ProductDefinitionGraphException.
        /// </summary>
        public void DeleteArticle(Article.Article article)
        {
            if (null == article)
            {
                throw new ArgumentNullException("article");
            }

            if (!this.ExistsNode(article))
            {
                throw new GraphException("node does not exist");
            }

            this.RemoveNode(article);
        }

        public void DeleteArticleMappingConnection(ArticleMapping moduleMapping, ArticleMapping accessoryMapping, string associatedName)
        {
            // Single needs exactly one ArticleMappingConnection on moduleMapping with that target
            // Id and the same AssociatedValueName, compared with ==, so null matches only null. No
            // match or several matches throw InvalidOperationException.
            NodeHelper.RemoveEdge(moduleMapping.Edges.OfType<ArticleMappingConnection>().Single(e => e.Target.Id == accessoryMapping.Id && e.AssociatedValueName == associatedName), AggregationType.Association);
        }

        /// <summary>
        /// Removes every ArticleOptionValue node below the option. The Article nodes those values
        /// pointed to are not removed here.
        /// </summary>
        public void DeleteArticleOptionValues(ArticleOption option)
        {
            var optionValues = this.GetNodesFromOutgoingEdges<ArticleOptionValue>(option);
            this.RemoveNodes(optionValues);
        }

        public void DeleteGraphic(Graphic graphic)
        {
            if (null == graphic)
            {
                throw new ArgumentNullException("graphic");
            }

            if (!this.ExistsNode(graphic))
            {
                throw new GraphException("node does not exist");
            }

            this.RemoveNode(graphic);
        }

        /// <summary>
        /// Removes only the edges to the graphic, never the graphic node itself. Every edge of the
        /// option whose target is a Graphic counts, whatever its aggregation. No such edge means
        /// nothing is done, and more than one throws GraphException before anything is removed.
        /// </summary>
        public void DeleteGraphic(GraphicOption graphicOption)
        {
            if (null == graphicOption)
            {
                throw new ArgumentNullException("graphicOption");
            }

            if (!this.ExistsNode(graphicOption))
            {
                throw new GraphException("graphicOption does not exist");
            }

            var graphicEdges = graphicOption
                .Edges
                .Where(edge => edge.Target is Graphic)
                .ToList();

            if (!graphicEdges.Any())
            {
                return;
            }

            if (graphicEdges.Count > 1)
            {
                throw new GraphException("too many edges between graphic and graphicoption");
            }

            this.RemoveEdges(graphicEdges);
        }

        /// <summary>
        /// Unlike DeleteGraphic(GraphicOption), this removes the area nodes themselves.
        /// </summary>
        public void DeleteGraphicAreas(GraphicOption graphicOption)
        {
            if (null == graphicOption)
            {
                throw new ArgumentNullException("graphicOption");
            }

            if (!this.ExistsNode(graphicOption))
            {
                throw new GraphException("graphicOption does not exist");
            }

            var graphicAreas = this.GetNodesFromOutgoingEdges<GraphicArea>(graphicOption);
            this.RemoveNodes(graphicAreas);
        }

        /// <summary>
        /// Löscht die Produktdefinition
        /// </summary>
        public void DeleteProductDefinition()
        {
            // Clear empties the whole graph, not only the part below the root. It runs only when a
            // ProductDefinition node exists, so an empty graph is left untouched.
            if (this.GetProductDefinition() != null)
            {
                this.Clear();
            }
        }

        /// <summary>
        /// Löscht das in der Produktdefinition gesetzte SelectedProductType
        /// </summary>
        public void DeleteSelectedProductType()
        {
            var productDefinition = this.GetProductDefinition();
            if (null == productDefinition)
            {
                return;
            }

            // Only Association-aggregation SelectedProductTypeAssociation edges that leave the
            // root are removed; the selected group node stays. With no root the method simply
            // returns.
            var selectedProductTypeAssociations = this
                .GetOutgoingEdges(productDefinition, AggregationType.Association)
                .OfType<SelectedProductTypeAssociation>();

            this.RemoveEdges(selectedProductTypeAssociations);
        }

        public void DisconnectArticleMappingFromSlotType(ArticleMapping mapping, SlotType slotType)
        {
            if (null == mapping)
            {
                throw new ArgumentNullException("mapping");
            }

            if (null == slotType)
            {
                throw new ArgumentNullException("slotType");
            }

            // The Single below uses the same Target.Id predicate as
            // IsArticleMappingConnectedToSlotType, which has just confirmed exactly one match, so
            // Single finds that edge. The edge is removed whatever its type.
            if (IsArticleMappingConnectedToSlotType(mapping, slotType))
            {
                NodeHelper.RemoveEdge(mapping.Edges.Single(e => e.Target.Id == slotType.Id), AggregationType.NotSet);
            }
        }

        /// <summary>
        /// Reads back the action expressions that AddActionExpressions attached.
        /// </summary>
        public IEnumerable<ActionExpression> GetActionExpressions(ConditionedAction conditionedAction)
        {
            return this.GetNodesFromOutgoingEdges<ActionExpression>(conditionedAction);
        }

        public IEnumerable<ArticleMapping> GetAllAccessoryMappingsForContainer(ArticleMappingContainer articleMappingContainer)
        {
            if (null == articleMappingContainer)
            {
                throw new ArgumentNullException("articleMappingContainer");
            }

            // Keeps the container's Composite children that are ArticleMappings of type
            // ArticleMappingType.A. GetAllModuleMappingsForContainer is the same query for
            // ArticleMappingType.M.
            return articleMappingContainer
                .GetOutgoingEdges(AggregationType.Composite)
                .Select(edge => edge.Target)
                .OfType<ArticleMapping>()
                .Where(article => article.ArticleMappingType == ArticleMappingType.A);
        }

        /// <summary>
        /// This is an iterator, so the null check and all the work run only when the result is
        /// first enumerated, not at the call. A mapping of the requested type is kept when its
        /// container has the requested type and its MlfbRegex matches somewhere in articleMlfb;
        /// IsMatch is unanchored unless the pattern anchors itself. A mapping without exactly one
        /// container makes GetContainerForArticleMapping throw.
        /// </summary>
        public IEnumerable<ArticleMapping> GetAllArticleMappingsForArticle(string articleMlfb, ArticleMappingType mappingTypeToFind, ArticleMappingContainerType containerType)
        {
            if (articleMlfb == null)
            {
                throw new ArgumentNullException("articleMlfb");
            }

            var articleMappings = this
                .Nodes
                .OfType<ArticleMapping>()
                .Where(am => am.ArticleMappingType == mappingTypeToFind);

            foreach (var articleMapping in articleMappings)
            {
                if (this.GetContainerForArticleMapping(articleMapping).ArticleMappingContainerType == containerType &&
                    new Regex(articleMapping.MlfbRegex).IsMatch(articleMlfb))
                {
                    yield return articleMapping;
                }
            }
        }

        public IEnumerable<SlotType> GetAllDirectSlotTypes()
        {
            // A slot counts as direct when at least one of its Composite incoming edges comes from
            // the product definition, compared by Id. Slots whose parent is another SlotType are
            // left out. GetProductDefinition is called again for each edge that is checked.
            return GetAllSlotTypes().Where(slot => slot.GetIncomingEdges(AggregationType.Composite).Any(edge => edge.Source.Id == GetProductDefinition().Id));
        }

        /// <summary>
        /// Returns every ArticleMappingContainer of the given type. CreateOrGetContainer, by
        /// contrast, requires a single match.
        /// </summary>
        public IEnumerable<ArticleMappingContainer> GetAllMappingContainers(ArticleMappingContainerType articleMappingContainerType)
        {
            return GetInputElements<ArticleMappingContainer>().Where(container => container.ArticleMappingContainerType == articleMappingContainerType);
        }

        public IEnumerable<ArticleMapping> GetAllModuleMappingsForContainer(ArticleMappingContainer articleMappingContainer)
        {
            if (null == articleMappingContainer)
            {
                throw new ArgumentNullException("articleMappingContainer");
            }

            return articleMappingContainer
                .GetOutgoingEdges(AggregationType.Composite)
                .Select(edge => edge.Target)
                .OfType<ArticleMapping>()
                .Where(article => ArticleMappingType.M == article.ArticleMappingType);
        }

        /// <summary>
        /// Collects product types below every top-level group. Each group under the root is walked
        /// by GetProductTypeGroups, which includes the group itself when it is flagged ProductType.
        /// Without a root the list is empty. Example: the root holds G1 and G2, G1 holds product
        /// types P1 and P2, and G2 is a product type; the result is P1, P2, G2.
        /// </summary>
        public IEnumerable<Group> GetAllProductTypes()
        {
            var result = new List<Group>();
            var productDefinition = this.GetProductDefinition();
            if (null == productDefinition)
            {
                return result;
            }

            foreach (var group in this.GetGroupsFromParent(productDefinition))
            {
                result.AddRange(GetProductTypeGroups(group));
            }

            return result;
        }

        /// <summary>
        /// Scans every edge in the graph, not only the mapping's own edges, and compares Source by
        /// Id.
        /// </summary>
        public IEnumerable<SlotTypesAssociation> GetAllSlotTypeAssociationsForArticleMapping(ArticleMapping mapping)
        {
            return this.Edges.OfType<SlotTypesAssociation>().Where(ass => ass.Source.Id == mapping.Id);
        }

        public IEnumerable<SlotType> GetAllSlotTypes()
        {
            return this.Nodes.OfType<SlotType>();
        }

        /// <summary>
        /// Returns direct child slots only; reaching grandchildren needs another call for each
        /// child.
        /// </summary>
        public IEnumerable<SlotType> GetAllSlotTypesForCompositeSlot(SlotType slotType)
        {
            return slotType.GetOutgoingEdges(AggregationType.Composite).Select(e => e.Target).OfType<SlotType>();
        }

        /// <summary>
        /// Returns every group flagged IsSubFamily anywhere in the graph, template structures
        /// included, ordered by Sorting. GetAllSubFamiliyGroups looks only two levels below the
        /// root.
        /// </summary>
        public IEnumerable<Group> GetAllSubFamilies()
        {
            return this.Nodes.OfType<Group>()
                .Where(group => group.IsSubFamily)
                .OrderBy(g => g.Sorting);
        }

        public IEnumerable<Group> GetAllSubFamiliyGroups()
        {
            var productDefinition = this.GetProductDefinition();
            if (productDefinition == null)
            {
                return Enumerable.Empty<Group>();
            }

            // GetGroupsFromParent builds its result with ToList, so the as cast yields that list.
            // The search covers exactly two levels: the root's groups and their direct children.
            // Example: root holds A, A holds B and B holds C, all flagged IsSubFamily; the result
            // is A and B, but not C.
            var firstRange = GetGroupsFromParent(productDefinition) as List<Group>;

            if (firstRange == null)
            {
                return new List<Group>();
            }

            return firstRange.Concat(firstRange.SelectMany(this.GetGroupsFromParent)).Where(group => group.IsSubFamily);
        }

        /// <summary>
        /// SingleOrDefault throws InvalidOperationException when a value has several
        /// Association-linked articles, and a missing article becomes
        /// ProductDefinitionGraphException. Callers therefore see two different exception types for
        /// the two ways the one-article rule can fail.
        /// </summary>
        public Article.Article GetArticle(ArticleOptionValue articleOptionValue)
        {
            var articleNode = this.GetNodesFromOutgoingEdges<Article.Article>(articleOptionValue, AggregationType.Association).SingleOrDefault();

            if (null == articleNode)
            {
                throw new ProductDefinitionGraphException("Not exactly one Article for one ArticleOptionValue.");
            }

            return articleNode;
        }

        /// <summary>
        /// Takes every CountAssociation of the value whose target is an Article, whatever its
        /// aggregation. No match returns null, two or more throw a plain Exception, and exactly one
        /// is returned.
        /// </summary>
        public CountAssociation GetArticleAssociation(ArticleOptionValue articleOptionValue)
        {
            var articleCountAssociations = articleOptionValue.Edges
                                                            .Where(edge => edge.Target is Article.Article)
                                                            .OfType<CountAssociation>()
                                                            .ToList();
            if (articleCountAssociations.Count == 0)
            {
                return null;
            }

            if (articleCountAssociations.Count > 1)
            {
                throw new Exception("Too many Articles for one ArticleOptionValue");
            }

            return articleCountAssociations.First();

        }

        /// <summary>
        /// Goes through GetOrderedArticles(ArticleOption), so values come in Sorting order and the
        /// call throws if any value lacks exactly one article. For each value, all its
        /// CountAssociations to Articles are collected. The article in each tuple is not used here;
        /// only the value's edges are read.
        /// </summary>
        public IEnumerable<CountAssociation> GetArticleAssociations(ArticleOption option)
        {
            var orderedArticles = this.GetOrderedArticles(option);
            var associations = new List<CountAssociation>();

            foreach (var article in orderedArticles)
            {
                var result = article.Item2.Edges
                    .Where(edge => edge.Target is Article.Article)
                    .OfType<CountAssociation>();

                associations.AddRange(result);
            }
            return associations;
        }

        public IEnumerable<ArticleGroup> GetArticleGroups()
        {
            return this.Nodes
                .OfType<ArticleGroup>();
        }

        /// <summary>
        /// Liefert die Art.-Auswahl, an der die Auswahl optionValue hängt
        /// </summary>
        public ArticleOption GetArticleOption(ArticleOptionValue optionValue)
        {
            return this.GetParent<ArticleOption>(optionValue);
        }

        /// <summary>
        /// Liefert alle Zuordnungen, die von @option aus gehen
        /// </summary>
        /// <param name="option">
        /// The option.
        /// </param>
        /// <returns>
        /// alle Zuordnungen einer ArticleOption
        /// </returns>
        public IEnumerable<DefaultAssociation> GetArticleOptionAssociations(ArticleOption option)
        {
            // Reads the option's own Edges and keeps the DefaultAssociations that target an
            // ArticleOptionValue, which are the edges AddArticleOption creates. GetDefaultArticle
            // reads IsDefault from them.
            return option.Edges
                .Where(edge => edge.Target is ArticleOptionValue)
                .OfType<DefaultAssociation>();
        }

        /// <summary>
        /// Liefert die Artikel, die dem Produkt zugeordnet sind (article mapping)
        /// </summary>
        public IEnumerable<Article.Article> GetArticles()
        {
            return this.Nodes
                .OfType<Article.Article>();
        }

        /// <summary>
        /// Für einen <see cref="ArticleMapping"> </see> Elements GroundModule liefert es alle <see cref="ArticleMapping"> </see> Accessory
        /// zurück. Für ein <see cref="ArticleMapping"> </see> Elements vom Typ Accessory wird kein <see cref="ArticleMapping"> </see> Accessory
        /// gefunden
        /// </summary>
        /// <param name="moduleMapping">
        /// Das zu suchende Module
        /// </param>
        /// <param name="associatedValueName">
        /// optionaler Wert des Namens, welcher über die Verbindung im Accessory-Editor als AssociatedValueName gesetzt wurde.
        /// </param>
        /// <returns>
        /// 16.09.2013 Die Verbindungen müssen bis auf wenige Ausnahmen (GroundModuleToDriveMachine) nicht über Container einzeln gesucht werden,
        /// sondern alle an einem Modul mappingzuordnungen und die Namen aus Aggregation 1 werden geprüft
        /// </returns>
        public IEnumerable<ArticleMapping> GetAttachedAccessoryMappings(ArticleMapping moduleMapping, string associatedValueName)
        {
            if (null == moduleMapping)
            {
                throw new ArgumentNullException("moduleMapping");
            }

            // Name filter: a null or empty associatedValueName accepts every connection, and a
            // connection whose own AssociatedValueName is empty matches any requested name.
            // Example: connections named X, Y and one unnamed, asked for X, return the targets of
            // X and of the unnamed one. Distinct drops a mapping that is reached over two
            // connections.
            return moduleMapping.GetOutgoingEdges(AggregationType.Association)
                    .OfType<ArticleMappingConnection>()
                    .Where(a => string.IsNullOrEmpty(associatedValueName) || string.IsNullOrEmpty(a.AssociatedValueName) || a.AssociatedValueName == associatedValueName)
                    .Select(a => a.Target)
                    .OfType<ArticleMapping>()
                    .Distinct();
        }

        /// <summary>
        /// Liefert alle Untergruppen, die angehangen sind
        /// Enthät die der Gruppe angehangenen wirklichen Gruppen.
        /// Also alle Untergruppen, die einfach dazu gehängt wurden, aber noch nicht deren Struktur.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns>
        /// alle Untergruppen, die angehangen sind
        /// </returns>
        public IEnumerable<Group> GetChildrenGroups(Group group)
        {
            return this.GetNodesFromOutgoingEdges<Group>(group);
        }

        /// <summary>
        /// An action expression's action is its ConditionedAction parent, the link
        /// AddActionExpressions creates.
        /// </summary>
        private ConditionedAction GetConditionedAction(ActionExpression actionExpression)
        {
            return this.GetParent<ConditionedAction>(actionExpression);
        }

        /// <summary>
        /// A condition expression reaches its action in two steps: up to the logical operator it
        /// sits under, then up the operator chain. An expression that is not under any operator
        /// yields null.
        /// </summary>
        private ConditionedAction GetConditionedAction(ConditionExpression conditionExpression)
        {
            var foundedLogicalOperator = this.GetLogicalOperator(conditionExpression);
            if (foundedLogicalOperator == null)
            {
                return null;
            }

            return this.GetConditionedAction(foundedLogicalOperator);
        }

        /// <summary>
        /// Climbs the operator chain. If a ConditionedAction has a Composite edge into this
        /// operator, that action is the result; otherwise the method recurses on the parent
        /// operator. Example: action A holds operator L1, which holds L2. For L2 there is no action
        /// edge, so the parent L1 is found, and its incoming edge from A returns A. An operator
        /// with neither an action nor a parent operator returns null.
        /// </summary>
        public ConditionedAction GetConditionedAction(LogicalOperator logicalOperator)
        {
            ConditionedAction foundedConditionedAction = null;

            var incomingEdge = this.GetIncomingEdges(logicalOperator, AggregationType.Composite)
                             .FirstOrDefault(edge => edge.Source is ConditionedAction);

            if (incomingEdge != null)
            {
                return incomingEdge.Source as ConditionedAction;
            }

            var foundedLogicalOperator = this.GetParentLogicalOperator(logicalOperator);
            if (foundedLogicalOperator != null)
            {
                foundedConditionedAction = this.GetConditionedAction(foundedLogicalOperator);
            }

            return foundedConditionedAction;
        }

        /// <summary>
        /// Dispatches on the runtime type. An Expression that is neither an ActionExpression nor a
        /// ConditionExpression gives null.
        /// </summary>
        public ConditionedAction GetConditionedAction(Expression expression)
        {
            if (expression is ActionExpression)
            {
                return GetConditionedAction(expression as ActionExpression);
            }

            if (expression is ConditionExpression)
            {
                return GetConditionedAction(expression as ConditionExpression);
            }

            return null;
        }

        /// <summary>
        /// Returns the source of the first Composite edge on the action whose source is a
        /// ConditionedActionGroup. Actions added at root level through
        /// AddConditionedAction(ConditionedAction) return null.
        /// </summary>
        public ConditionedActionGroup GetConditionedActionGroup(ConditionedAction conditionedAction)
        {
            var incomingConditionedActionGroupEdge = conditionedAction.Edges.FirstOrDefault(
                edge => edge.Source is ConditionedActionGroup && edge.IsOfAggregation(AggregationType.Composite));

            if (incomingConditionedActionGroupEdge != null)
            {
                return incomingConditionedActionGroupEdge.Source as ConditionedActionGroup;
            }

            return null;
        }

        /// <summary>
        /// The Target check keeps the group's own outgoing edges to child groups from being taken
        /// as its parent, because Edges holds edges in both directions.
        /// </summary>
        public ConditionedActionGroup GetConditionedActionGroup(ConditionedActionGroup conditionedActionGroup)
        {
            var incomingConditionedActionGroupEdge = conditionedActionGroup.Edges.FirstOrDefault(
                edge => edge.Target == conditionedActionGroup && edge.Source is ConditionedActionGroup && edge.IsOfAggregation(AggregationType.Composite));

            if (incomingConditionedActionGroupEdge != null)
            {
                return incomingConditionedActionGroupEdge.Source as ConditionedActionGroup;
            }

            return null;
        }

        /// <summary>
        /// In Recursive mode, returns every ConditionedActionGroup found by the breadth-first
        /// OutgoingNodes search from the group. Any other level returns only immediate children.
        /// The three overloads that follow use the same pattern, for the root and for actions.
        /// </summary>
        public IEnumerable<ConditionedActionGroup> GetConditionedActionGroups(ConditionedActionGroup conditionedActionGroup, GraphSearchLevels graphSearchLevels = GraphSearchLevels.Recursive)
        {
            IEnumerable<ConditionedActionGroup> result;
            if (graphSearchLevels == GraphSearchLevels.Recursive)
            {
                var outgoingNodes = Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(this, conditionedActionGroup, null);
                result = outgoingNodes.OfType<ConditionedActionGroup>();
            }
            else
            {
                result = this
                    .GetNodesFromOutgoingEdges<ConditionedActionGroup>(conditionedActionGroup)
                    .OfType<ConditionedActionGroup>();
            }

            return result;
        }

        /// <summary>
        /// Same as the overload above, but starts from the product definition.
        /// </summary>
        public IEnumerable<ConditionedActionGroup> GetConditionedActionGroups(GraphSearchLevels graphSearchLevels = GraphSearchLevels.Recursive)
        {
            var productDefinition = this.GetProductDefinition();
            IEnumerable<ConditionedActionGroup> result;
            if (graphSearchLevels == GraphSearchLevels.Recursive)
            {
                var outgoingNodes = Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(this, productDefinition, null);
                result = outgoingNodes.OfType<ConditionedActionGroup>();
            }
            else
            {
                result = this
                    .GetNodesFromOutgoingEdges<ConditionedActionGroup>(productDefinition)
                    .OfType<ConditionedActionGroup>();
            }

            return result;
        }

        public IEnumerable<ConditionedAction> GetConditionedActions(ConditionedActionGroup conditionedActionGroup, GraphSearchLevels graphSearchLevels = GraphSearchLevels.Recursive)
        {
            IEnumerable<ConditionedAction> result;
            if (graphSearchLevels == GraphSearchLevels.Recursive)
            {
                var outgoingNodes = Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(this, conditionedActionGroup, null);
                result = outgoingNodes.OfType<ConditionedAction>();
            }
            else
            {
                result = this
                    .GetNodesFromOutgoingEdges<ConditionedAction>(conditionedActionGroup)
                    .OfType<ConditionedAction>();
            }

            return result;
        }

        public IEnumerable<ConditionedAction> GetConditionedActions(GraphSearchLevels graphSearchLevels = GraphSearchLevels.Recursive)
        {
            var productDefinition = this.GetProductDefinition();
            IEnumerable<ConditionedAction> result;
            if (graphSearchLevels == GraphSearchLevels.Recursive)
            {
                var outgoingNodes = Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(this, productDefinition, null);
                result = outgoingNodes.OfType<ConditionedAction>();
            }
            else
            {
                result = this
                    .GetNodesFromOutgoingEdges<ConditionedAction>(productDefinition)
                    .OfType<ConditionedAction>();
            }

            return result;
        }

        public IEnumerable<ConditionedAction> GetConditionedActions(InputElement operand)
        {
            var foundedConditionedActions = new List<ConditionedAction>();

            // 1. theme finding ConditionedActions which point on the operand
            var foundedConditionExpressions = operand.Edges
                .Where(edge => edge.Source is ConditionExpression && edge.Target == operand && edge is Operand)
                .Select(edge => edge.Source);

            var foundedActionExpressions = operand.Edges
                .Where(edge => edge.Source is ActionExpression && edge.Target == operand && edge is Operand)
                .Select(edge => edge.Source);

            var foundedLogicalOperators = new List<LogicalOperator>();

            // An action expression counts only if, besides referring to operand, it has an Operand
            // keyed Count that targets some other Group. Every such Operand repeats the same
            // parent lookup, and the Contains check keeps each action listed once. Example: an
            // expression with operands to operand and to group G keyed Count adds its action; with
            // only the edge to operand it adds nothing.
            foreach (var foundedExpression in foundedActionExpressions)
            {
                var conditionedActions = this.GetOperands(foundedExpression as Expression)
                    .Where(operd => operd.Target != operand && operd.Target is Group && operd.Key == "Count");

                foreach (var conditionedAction in conditionedActions)
                {
                    var foundedConditionedAction = this.GetParent<ConditionedAction>(foundedExpression);
                    if (foundedConditionedAction != null && !foundedConditionedActions.Contains(foundedConditionedAction))
                    {
                        foundedConditionedActions.Add(foundedConditionedAction);
                    }
                }
            }

            // Each condition expression leads to its logical operator. Nulls are dropped and
            // duplicates removed, so each operator is climbed once. The resulting actions are
            // appended without being checked against those found from action expressions, so one
            // action can appear twice.
            var foundedLogicalOperatorsFromConditionExpression = foundedConditionExpressions.Select(expression => this.GetLogicalOperator(expression as ConditionExpression)).Where(logicalOp => logicalOp != null);
            foundedLogicalOperators = foundedLogicalOperatorsFromConditionExpression.ToList();
            foundedLogicalOperators = foundedLogicalOperators.Distinct().ToList();
            // 2. get ConditionedAction
            foundedConditionedActions.AddRange(foundedLogicalOperators.Select(this.GetConditionedAction).Where(foundedConditionedAction => foundedConditionedAction != null));

            return foundedConditionedActions;
        }

        /// <summary>
        /// Broader than GetConditionedActions(InputElement): every action expression that refers to
        /// the element contributes its action, with no Count-keyed operand required. Distinct is
        /// applied to the combined list.
        /// </summary>
        public IEnumerable<ConditionedAction> GetConditionedActionsFromInputElement(InputElement operand)
        {
            var foundedConditionExpressions = operand.Edges
                .Where(edge => edge.Source is ConditionExpression && edge.Target == operand && edge is Operand)
                .Select(edge => edge.Source);

            var foundedActionExpressions = operand.Edges
                .Where(edge => edge.Source is ActionExpression && edge.Target == operand && edge is Operand)
                .Select(edge => edge.Source);

            var foundedConditionedActions = foundedActionExpressions.Select(ae => this.GetConditionedAction(ae as ActionExpression));

            var foundedLogicalOperators = foundedConditionExpressions.Select(expression => this.GetLogicalOperator(expression as ConditionExpression)).Where(logicalOp => logicalOp != null);

            return foundedConditionedActions.Concat(foundedLogicalOperators.Select(this.GetConditionedAction)).Distinct().ToList();
        }

        public IEnumerable<ConditionExpression> GetConditionExpressions(LogicalOperator logicalOperator)
        {
            return this.GetNodesFromOutgoingEdges<ConditionExpression>(logicalOperator);
        }

        /// <summary>
        /// Takes the first logical operator under the action and collects the expressions of that
        /// operator and of all nested operators. Example: L1 holds E1 and operator L2, and L2 holds
        /// E2; the result is E1 then E2, each operator's own expressions before those of its
        /// sub-operators.
        /// </summary>
        public IEnumerable<ConditionExpression> GetConditionExpressions(ConditionedAction conditionedAction)
        {
            var result = new List<ConditionExpression>();
            var operatorsOfAction = this.GetLogicalOperator(conditionedAction);

            result.AddRange(GetConditionExpressionsRecrusive(operatorsOfAction));
            return result;
        }

        private IEnumerable<ConditionExpression> GetConditionExpressionsRecrusive(LogicalOperator logicalOperator)
        {
            var result = new List<ConditionExpression>();

            var conditionExpressions = this.GetConditionExpressions(logicalOperator);
            result.AddRange(conditionExpressions);

            var logicalOperators = this.GetLogicalOperators(logicalOperator);
            foreach (var logicalOp in logicalOperators)
            {
                result.AddRange(this.GetConditionExpressionsRecrusive(logicalOp));
            }

            return result;
        }

        /// <summary>
        /// Gets the container for the given article mapping
        /// </summary>
        public ArticleMappingContainer GetContainerForArticleMapping(ArticleMapping mapping)
        {
            if (null == mapping)
            {
                throw new ArgumentNullException("mapping");
            }

            // Single requires the mapping to have exactly one Composite incoming edge from an
            // ArticleMappingContainer. None or several throw InvalidOperationException, which also
            // surfaces through GetAllArticleMappingsForArticle and
            // GetNowAllowedSlotTypesForModuleMapping.
            return mapping.GetIncomingEdges(AggregationType.Composite)
                .Select(e => e.Source)
                .OfType<ArticleMappingContainer>()
                .Single();
        }

        /// <summary>
        /// A group created from a template has an incoming TemplateAssociation from that template.
        /// The element itself is returned if it is such a group; otherwise the result is the first
        /// such group found by the breadth-first IncomingNodes search, or null.
        /// </summary>
        public Group GetCopiedTemplateGroup(InputElement inputElement)
        {
            if (inputElement is Group)
            {
                var group = inputElement as Group;
                if (this.GetTemplateGroup(group) != null)
                {
                    return group;
                }
            }

            return Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(this, inputElement, null).OfType<Group>().FirstOrDefault(n => this.GetTemplateGroup(n) != null);
        }

        [Obsolete("Nicht mehr verwenden. Stattdessen die Funktion GetDefaultOptionValue")]
        public ArticleOptionValue GetDefaultArticle(ArticleOption option)
        {
            return this.GetArticleOptionAssociations(option)
                .Where(articleAssociation => articleAssociation.IsDefault)
                .Select(articleAssociation => articleAssociation.Target as ArticleOptionValue)
                .FirstOrDefault();
        }

        /// <summary>
        /// GetOptionListAssociations always returns a list. The first association flagged IsDefault
        /// gives the value, and if none is flagged the result is null. A target that is not an
        /// OptionValue also becomes null through the as cast.
        /// </summary>
        public OptionValue GetDefaultOptionValue(ListOptionBase option)
        {
            var associations = this.GetOptionListAssociations(option);
            if (associations != null)
            {
                return associations
                    .Where(association => association.IsDefault)
                    .Select(association => association.Target as OptionValue)
                    .FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Action expressions come first, then condition expressions in the order
        /// GetConditionExpressions(ConditionedAction) produces them.
        /// </summary>
        public IEnumerable<Expression> GetExpressions(ConditionedAction conditionedAction)
        {
            var result = new List<Expression>();

            var actionExpressions = this.GetActionExpressions(conditionedAction);
            var conditionExpressions = this.GetConditionExpressions(conditionedAction);

            result.AddRange(actionExpressions);
            result.AddRange(conditionExpressions);

            return result;
        }

        /// <summary>
        /// Returns only the first Association-aggregation graphic, matching the single edge
        /// AddGraphic(Option, Graphic) creates. DeleteGraphic(GraphicOption) throws when more than
        /// one graphic edge exists.
        /// </summary>
        public Graphic GetGraphic(GraphicOption graphicOption)
        {
            return this.GetNodesFromOutgoingEdges<Graphic>(graphicOption, AggregationType.Association).FirstOrDefault();
        }

        public IEnumerable<GraphicArea> GetGraphicAreas(GraphicOption graphicOption)
        {
            return this.GetNodesFromOutgoingEdges<GraphicArea>(graphicOption);
        }

        public GraphicOption GetGraphicOption(GraphicArea graphicArea)
        {
            return this.GetParent<GraphicOption>(graphicArea);
        }

        public IEnumerable<Graphic> GetGraphics()
        {
            return this.Nodes.OfType<Graphic>();
        }

        /// <summary>
        /// Liefert die Produktgruppe, die die Option enthält 
        /// </summary>
        /// <param name="option">
        /// The option.
        /// </param>
        /// <returns>The <see cref="Group"/>.</returns>
        public Group GetGroup(Option option)
        {
            // Looks at every edge of the option in either direction and takes the first whose
            // source is a Group, without checking aggregation or edge type.
            return option
                .Edges
                .Select(e => e.Source).OfType<Group>().FirstOrDefault();
        }

        /// <summary>
        /// Liefert die Produktgruppe, die die Optionswert durch <see cref="Option"> </see> enthält. 
        /// </summary>
        /// <param name="optionValue">
        /// The option value.
        /// </param>
        /// <returns>The <see cref="Group"/>.</returns>
        public Group GetGroup(OptionValue optionValue)
        {
            // Two steps: from the value to its list option, then from that option to its group.
            var option = this.GetOption(optionValue);
            return this.GetGroup(option);
        }

        /// <summary>
        /// Liefert ein Untergruppen
        /// würde man von der Funktion GetAllGroupsAttachedToElement(ProductDefinition productDefinition) alle Parents durchlaufen, würde das bedeuten, dass man zwar alle Gruppen aber auch alle Templates bekommt.
        /// </summary>
        /// <param name="parentGroup">
        /// Die Gruppe, aus der die Untergruppen gefunden werden sollen.
        /// </param>
        /// <returns>
        /// Alle direkt angehagten Untergruppen
        /// </returns>
        public IEnumerable<Group> GetGroupsFromParent(Group parentGroup)
        {
            // Only Composite DefaultAssociations to Group targets count, so TemplateAssociation
            // edges and Association links are excluded; this is what keeps templates out of the
            // results. The result is built with ToList, which the as List cast in
            // GetAllSubFamiliyGroups depends on.
            return
                this.GetOutgoingEdges(parentGroup, AggregationType.Composite)
                .OfType<DefaultAssociation>()
                .Where(edge => edge.Target is Group)
                .Select(defaultAssociation => defaultAssociation.Target as Group)
                .ToList();
        }

        /// <summary>
        /// Same query, starting at the product definition.
        /// </summary>
        public IEnumerable<Group> GetGroupsFromParent(ProductDefinition productDefinition)
        {
            return
                this.GetOutgoingEdges(productDefinition, AggregationType.Composite)
                .OfType<DefaultAssociation>()
                .Where(edge => edge.Target is Group)
                .Select(defaultAssociation => defaultAssociation.Target as Group)
                .ToList();
        }

        /// <summary>
        /// Liefert alle hinter 'templateGroup' hängenden Untergruppen
        /// </summary>
        public IEnumerable<Group> GetGroupsFromTemplate(Group templateGroup)
        {
            // Reads the template's own Edges and keeps the TemplateAssociations that leave it
            // towards Groups, whatever their aggregation.
            return
                templateGroup
                    .Edges
                    .OfType<TemplateAssociation>()
                    .Where(edge => edge.Source == templateGroup && edge.Target is Group)
                    .Select(templateAssociation => templateAssociation.Target as Group);
        }
        /// <summary>
        /// Liefert alle hinter 'startGroup' hängenden Gruppen bis zum Schluss
        /// </summary>
        /// <param name="startGroup">
        /// Die Gruppe, aus der alle Gruppen gesucht werden sollen.
        /// </param>
        /// <returns>
        /// Alle angehangenen Gruppen, inkl. dessen Untergruppen.
        /// </returns>
        public IEnumerable<Group> GetGroupsRecursive(Group startGroup)
        {
            // Each level comes before its subtrees: all direct children are added first, then each
            // child's subtree in turn. Example: A holds B and C, and B holds D;
            // GetGroupsRecursive(A) returns B, C, D. The start group itself is not included.
            var result = new List<Group>();
            var groups = this.GetGroupsFromParent(startGroup).ToList();
            result.AddRange(groups);

            foreach (var group in groups)
            {
                result.AddRange(this.GetGroupsRecursive(group));
            }

            return result;
        }

        /// <summary>
        /// Lifert <seealso cref="IdentifiableAssociation"> </seealso>
        /// </summary>
        public IEnumerable<T> GetIdentifiableAssociations<T>() where T : IdentifiableAssociation
        {
            return this.Edges.OfType<T>();
        }

        public IEnumerable<T> GetIncomingAssociations<T>(InputElement inputElement, AggregationType aggregationType = AggregationType.Composite) where T : IdentifiableAssociation
        {
            return this.GetIncomingEdges(inputElement, aggregationType).OfType<T>();
        }

        public IEnumerable<T> GetIncomingAssociations<T>(InputElement inputElement, Func<T, bool> predicate) where T : IdentifiableAssociation
        {
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }

            // The caller's predicate is wrapped so that it only sees edges already known to be T,
            // so the cast inside the lambda cannot fail. Only Composite incoming edges are
            // considered.
            Func<IXEdge, bool> edgePredicate = edge => edge is T && predicate((T)edge);

            if (edgePredicate == null)
            {
                throw new InvalidCastException("predicate");
            }

            return this.GetIncomingEdges(inputElement, AggregationType.Composite)
                .Where(edgePredicate)
                .OfType<T>();
        }

        /// <summary>
        /// Linear search over InputElement nodes by Id; if Ids repeat, the first match wins.
        /// </summary>
        public InputElement GetInputElement(string id)
        {
            return this.GetInputElements<InputElement>().FirstOrDefault(e => e.Id == id);
        }

        public IEnumerable<T> GetInputElements<T>() where T : InputElement
        {
            return this.Nodes.OfType<T>();
        }

        /// <summary>
        /// Compares exact runtime types, so subclasses of type are not returned. The result is
        /// built into a list.
        /// </summary>
        public IEnumerable<InputElement> GetInputElements(Type type)
        {
            return Nodes.Where(n => n.GetType() == type).Select(node => node as InputElement).ToList();
        }

        public string GetLineGeometryForSlot(SlotType slot)
        {
            if (slot == null)
            {
                throw new ArgumentNullException("slot");
            }

            // Reads the geometry from the slot's single incoming SlotTypesAssociation, and returns
            // an empty string if there is none. Once two mappings each have such an edge to the
            // slot, SingleOrDefault throws.
            var emptyEdge = slot
                .GetIncomingEdges(AggregationType.Association)
                .OfType<SlotTypesAssociation>()
                .SingleOrDefault();

            return null != emptyEdge ? emptyEdge.LineGeometry : string.Empty;
        }

        /// <summary>
        /// Liefert den Verknuepfungsoperator, der den gegebenen <see cref="Cyravex.Business.ProductDefinition.Model.ConditionedActions.ConditionedAction"> </see> kapselt.
        /// </summary>
        public LogicalOperator GetLogicalOperator(ConditionedAction action)
        {
            // Returns the first operator under the action, the one AddLogicalOperator attaches.
            return this
                .GetNodesFromOutgoingEdges<LogicalOperator>(action)
                .FirstOrDefault();
        }

        /// <summary>
        /// Liefert den Verknuepfungsoperator, der gegebenen <see cref="Cyravex.Business.ProductDefinition.Model.ConditionedActions.ConditionedAction"> </see> kapselt.
        /// </summary>
        public LogicalOperator GetLogicalOperator(ConditionExpression expression)
        {
            // Returns the operator the expression sits under through a Composite edge, or null if
            // there is none.
            LogicalOperator logicalOperator = null;
            var edge = this
                .GetIncomingEdges(expression, AggregationType.Composite)
                .FirstOrDefault(incoming => incoming.Source is LogicalOperator);

            if (edge != null)
            {
                logicalOperator = edge.Source as LogicalOperator;
            }

            return logicalOperator;
        }

        public IEnumerable<LogicalOperator> GetLogicalOperators(LogicalOperator logicalOperator)
        {
            return this.GetNodesFromOutgoingEdges<LogicalOperator>(logicalOperator);
        }

        /// <summary>
        /// Requires a mapping group. Returns the target of the first Association-aggregation
        /// MappingAssociation with the given mode, or null if there is none.
        /// </summary>
        public Group GetMappingSourceOrTargetForGroup(Group mappingGroup, MappingAssociationModes mode)
        {
            if (!mappingGroup.IsMapping)
            {
                throw new ArgumentException("Only mapping group can contains a connection to the other Group");
            }

            Group connectedGroup = null;
            var mappingEdge = mappingGroup.Edges.OfType<MappingAssociation>().FirstOrDefault(
                edge =>
                edge.MappingAssociationMode == mode && edge.Aggregation == AggregationType.Association);

            if (mappingEdge != null)
            {
                connectedGroup = mappingEdge.Target as Group;
            }

            return connectedGroup;
        }

        public IEnumerable<NetworkInterface> GetNetworkInterfaces(InputElement inputElement)
        {
            // Sorted first by NetworkType, then by Name.
            return this.GetNodesFromOutgoingEdges<NetworkInterface>(inputElement)
                .OrderBy(ni => ni.NetworkType)
                .ThenBy(ni => ni.Name);
        }

        public IEnumerable<NetworkPort> GetNetworkPorts(NetworkInterface networkInterface)
        {
            return this.GetNodesFromOutgoingEdges<NetworkPort>(networkInterface);
        }

        /// <summary>
        /// Two preconditions, each raising ArgumentException: the mapping must be
        /// ArticleMappingType.M, and its container must be of type
        /// ArticleMappingContainerType.Slots. The container lookup itself throws if the mapping
        /// lacks exactly one container. The result is the same as GetSlotTypesForArticleMapping.
        /// </summary>
        public IEnumerable<SlotType> GetNowAllowedSlotTypesForModuleMapping(ArticleMapping moduleMapping)
        {
            if (ArticleMappingType.M != moduleMapping.ArticleMappingType)
            {
                throw new ArgumentException(string.Format("Wrong type of article mapping: {0}, expected: {1}", moduleMapping.ArticleMappingType, ArticleMappingType.M));
            }

            var containerType = this.GetContainerForArticleMapping(moduleMapping).ArticleMappingContainerType;
            if (ArticleMappingContainerType.Slots != containerType)
            {
                throw new ArgumentException(string.Format("Wrong container type for module mapping: {0}, expected: {1}", containerType, ArticleMappingContainerType.Slots));
            }

            return GetSlotTypesForArticleMapping(moduleMapping);
        }

        /// <summary>
        /// Returns the Association-aggregation Operands unfiltered and unordered, unlike the
        /// overload that takes a position.
        /// </summary>
        public IEnumerable<Operand> GetOperands(Expression expression)
        {
            return this.GetOutgoingEdges(expression, AggregationType.Association).OfType<Operand>();
        }

        /// <summary>
        /// Liefert alle Operanden, die an @expression anliegen; optional kann eine Position angegeben werden, für die alle gefundenen Operanden zu 
        /// filtern sind
        /// </summary>
        /// <param name="position">
        /// The position.
        /// </param>
        /// 18.09.2013: alle gelieferten Operanten sollen nach dem Sortierungswert sortiert sein
        /// <param name="expression">
        /// The expression.
        /// </param>
        /// <returns>
        /// alle Operanden, die an @expression anliegen
        /// </returns>
        public IEnumerable<Operand> GetOperands(Expression expression, OperandPositions position)
        {
            // Filtered by position, sorted by Sorting and built into a list, so later edge changes
            // do not change the returned list.
            return
                this.GetOutgoingEdges(expression, AggregationType.Association)
                .OfType<Operand>()
                .Where(edge => edge.Position == position)
                .OrderBy(edge => edge.Sorting)
                .ToList();
        }

        /// <summary>
        /// Liefert die Produktoptionsauswahl, die den Auswahlwert @optionValue
        /// enthält
        /// </summary>
        /// <param name="optionValue">
        /// The option value.
        /// </param>
        /// <returns>The <see cref="ListOptionBase"/>.</returns>
        public ListOptionBase GetOption(OptionValue optionValue)
        {
            return this.GetParent<ListOptionBase>(optionValue);
        }

        /// <summary>
        /// Liefert eine Optionsliste, die den Optionswert optionValue enthält
        /// </summary>
        /// <param name="optionValue">
        /// The option value.
        /// </param>
        /// <returns>
        /// OptionList
        /// </returns>
        public OptionList GetOptionList(OptionListValue optionValue)
        {
            return this.GetParent<OptionList>(optionValue);
        }

        /// <summary>
        /// Liefert alle Zuordnungen, die von @option aus gehen
        /// </summary>
        /// <param name="option">The option.</param>
        /// <returns>
        /// alle Zuordnungen einer Option
        /// </returns>
        public IEnumerable<DefaultAssociation> GetOptionListAssociations(Option option)
        {
            // Returns the Composite DefaultAssociations that leave the option, built into a list;
            // never null.
            return this.GetOutgoingEdges(option, AggregationType.Composite)
                .OfType<DefaultAssociation>()
                .Select(edge => edge)
                .ToList();
        }

        public OptionListValue GetOptionListValue(string id)
        {
            // Searches all nodes. If the first node with this Id is not an OptionListValue, the
            // result is null.
            return this.Nodes.FirstOrDefault(node => node.Id == id) as OptionListValue;
        }

        /// <summary>
        /// Liefert die Optionen einer Option-Liste in ihrer vorgegebenen Sortierung
        /// </summary>
        /// <param name="option">
        /// The option.
        /// </param>
        /// <returns>
        /// The <see cref="OptionListValue"/>.
        /// </returns>
        public IEnumerable<OptionListValue> GetOptionListValuesFromOption(OptionList option)
        {
            return this.GetNodesFromOutgoingEdges<OptionListValue>(option)
                .OrderBy(val => val.Sorting);
        }

        /// <summary>
        /// Liefert die Optionen in ihrer vorgegebenen Sortierung
        /// </summary>
        /// <param name="group">
        /// Die Gruppe aus der die Optionen herausgesucht werden sollen.
        /// </param>
        /// <returns>Alle Options in der angegebenen Gruppe</returns>
        public IEnumerable<Option> GetOptionsFromGroup(Group group)
        {
            return this.GetNodesFromOutgoingEdges<Option>(group)
                .OrderBy(opt => opt.Sorting);
        }

        /// <summary>
        /// Liefert die Optionwerte einer Option
        /// </summary>
        public IEnumerable<OptionValue> GetOptionValues(Option option)
        {
            return this.GetNodesFromOutgoingEdges<OptionValue>(option);
        }

        public IEnumerable<Tuple<Article.Article, ArticleOptionValue>> GetOrderedArticles(ArticleOption option)
        {
            var result = new List<Tuple<Article.Article, ArticleOptionValue>>();
            // Values come in Sorting order, and each must have exactly one Association-linked
            // article. A value with no article throws ProductDefinitionGraphException, and one
            // with several makes SingleOrDefault throw InvalidOperationException. Either way no
            // partial list is returned.
            foreach (var node in this.GetNodesFromOutgoingEdges<ArticleOptionValue>(option)
                .OrderBy(node => node.Sorting))
            {
                // all articleOptions with a defaultAssociation to an article
                var article = this.GetNodesFromOutgoingEdges<Article.Article>(node, AggregationType.Association)
                    .SingleOrDefault();

                if (null != article)
                {
                    result.Add(new Tuple<Article.Article, ArticleOptionValue>(article, node));
                }
                else
                {
                    throw new ProductDefinitionGraphException("Not exactly one Article per ArticleOptionValue.");
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a quantity list: each article appears once per unit of Count on each incoming
        /// Association-aggregation CountAssociation. With baseElement set, an ArticleOptionValue
        /// source counts only if baseElement is among the nodes found by the depth-first
        /// IncomingNodes search from it. With no baseElement every source passes. Sources must also
        /// pass ProductDefinitionGraphHelper.IsParentVisible. The order follows the order of Nodes.
        /// </summary>
        public IEnumerable<Article.Article> GetOrderedArticles(ProductDefinitionElement baseElement = null)
        {
            Func<IEnumerable<IXNode>, bool> compareElementInIEnumerable;
            if (null == baseElement)
            {
                compareElementInIEnumerable = delegate { return true; };
            }
            else
            {
                compareElementInIEnumerable = parents => parents.Contains(baseElement);
            }
            var listOfArticles = new List<Article.Article>();
            foreach (var article in this.Nodes.OfType<Article.Article>())
            {
                foreach(var countAssociation in this.GetIncomingEdges(article, AggregationType.Association).OfType<CountAssociation>())
                {
                    if(countAssociation.Source is ArticleOptionValue)
                    {
                        var nodeIncoming = countAssociation.Source as ArticleOptionValue;

                        var incomingNodes = Search<IXGraph, IXNode, IXEdge>.DepthFirst.IncomingNodes(this, nodeIncoming, edge => true);

                        // Both filters apply only to ArticleOptionValue sources. A
                        // CountAssociation from any other source is counted without them.
                        if (!compareElementInIEnumerable(incomingNodes) || !ProductDefinitionGraphHelper.IsParentVisible(this, nodeIncoming))
                        {
                            continue;
                        }
                    }

                    // Example: an article reached from two visible values whose Counts are 2 and 1
                    // appears three times. A Count of zero adds nothing.
                    for (int i = 0; i < countAssociation.Count; i++)
                    {
                        listOfArticles.Add(article);
                    }
                }
            }

            return listOfArticles;
        }

        /// <summary>
        /// Liefert Edges vom Typ T von einem <see cref="InputElement"> </see> Element aus
        /// </summary>
        public IEnumerable<T> GetOutgoingAssociations<T>(InputElement inputElement) where T : IdentifiableAssociation
        {
            // Returns direct Composite outgoing edges only.
            return this.GetOutgoingEdges(inputElement, AggregationType.Composite).OfType<T>();
        }

        public IEnumerable<T> GetOutgoingAssociations<T>(InputElement inputElement, Func<T, bool> predicate) where T : IdentifiableAssociation
        {
            // This overload uses the breadth-first OutgoingEdges search over Composite edges
            // instead of taking only direct edges, so matching edges deeper in the tree are
            // returned too. The predicate only sees edges that are already T.
            return Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingEdges(this, inputElement, null, AggregationType.Composite, edge => edge is T && predicate((T)edge)).OfType<T>();
        }

        /// <summary>
        /// Maps each element kind to its structural parent: Option to its group, Group to its
        /// parent group, ArticleOptionValue to its article option, OptionListValue to its option
        /// list, and GraphicArea to its graphic option. Null and any other kind give null.
        /// IsPartOfTemplateGroupStructure relies on the Group case.
        /// </summary>
        public InputElement GetParent(InputElement inputElement)
        {
            if (null == inputElement)
            {
                return null;
            }

            if (inputElement is Option)
            {
                return this.GetGroup(inputElement as Option);
            }

            if (inputElement is Group)
            {
                return this.GetParentGroup(inputElement as Group);
            }

            if (inputElement is ArticleOptionValue)
            {
                return this.GetArticleOption(inputElement as ArticleOptionValue);
            }

            if (inputElement is OptionListValue)
            {
                return this.GetOptionList(inputElement as OptionListValue);
            }

            if (inputElement is GraphicArea)
            {
                return this.GetGraphicOption(inputElement as GraphicArea);
            }

            return null;
        }

        /// <summary>
        /// Follows only Composite DefaultAssociations whose source is a Group. A group created from
        /// a template therefore does not report the template as its parent, and a top-level group
        /// below the product definition gives null.
        /// </summary>
        public Group GetParentGroup(Group group)
        {
            return this.GetIncomingEdges(group, AggregationType.Composite)
                .OfType<DefaultAssociation>()
                .FirstOrDefault(edge => edge.Source is Group)?.Source as Group;
        }

        public LogicalOperator GetParentLogicalOperator(LogicalOperator logicalOperator)
        {
            LogicalOperator logicalOperatorResult = null;
            var incomingEdge = this.GetIncomingEdges(logicalOperator, AggregationType.Composite)
                             .FirstOrDefault(edge => edge.Source is LogicalOperator);

            if (incomingEdge != null)
            {
                logicalOperatorResult = incomingEdge.Source as LogicalOperator;
            }

            return logicalOperatorResult;
        }

        /// <summary>
        /// Returns the first ProductDefinition in Nodes, or null. Nearly every root-based query,
        /// and several Add methods, start here.
        /// </summary>
        public ProductDefinition GetProductDefinition()
        {
            return this.Nodes.OfType<ProductDefinition>().FirstOrDefault();
        }

        /// <summary>
        /// Pre-order walk: the group itself comes first when flagged ProductType, then each child
        /// subtree in GetGroupsFromParent order.
        /// </summary>
        public IEnumerable<Group> GetProductTypeGroups(Group currentGroup)
        {
            var resultList = new List<Group>();

            if (currentGroup.ProductType)
            {
                resultList.Add(currentGroup);
            }

            foreach (var group in this.GetGroupsFromParent(currentGroup))
            {
                resultList.AddRange(this.GetProductTypeGroups(group));
            }

            return resultList;
        }

        public Group GetSelectedProductType()
        {
            // Expects a ProductDefinition node to exist. Returns the target of the first
            // SelectedProductTypeAssociation on the root, or null when there is none or the target
            // is not a Group.
            return this
                .GetProductDefinition()
                .Edges
                .OfType<SelectedProductTypeAssociation>()
                .FirstOrDefault()?.Target as Group;
        }

        public SlotTypesAssociation GetSlotTypesAssociation(SlotType slot, ArticleMapping mapping)
        {
            if (null == slot)
            {
                throw new ArgumentNullException("slot");
            }

            if (null == mapping)
            {
                throw new ArgumentNullException("mapping");
            }

            // Matches by Source Id among the slot's Association-aggregation SlotTypesAssociations.
            // More than one edge from the same mapping makes SingleOrDefault throw.
            return slot
                .GetIncomingEdges(AggregationType.Association)
                .OfType<SlotTypesAssociation>()
                .SingleOrDefault(edge => edge.Source.Id == mapping.Id);
        }

        public IEnumerable<SlotType> GetSlotTypesForArticleMapping(ArticleMapping mapping)
        {
            if (null == mapping)
            {
                throw new ArgumentNullException("mapping");
            }

            return this.GetNodesFromOutgoingEdges(mapping, AggregationType.Association)
                .OfType<SlotType>();
        }

        /// <summary>
        /// The template is the source of a Composite TemplateAssociation into the group. A non-null
        /// result marks the group as created from a template, which GetCopiedTemplateGroup relies
        /// on.
        /// </summary>
        public Group GetTemplateGroup(Group subGroup)
        {
            var target = this.GetIncomingEdges(subGroup, AggregationType.Composite)
                                                            .OfType<TemplateAssociation>()
                                                            .FirstOrDefault(edge => edge.Source is Group);

            if (target != null)
            {
                return target.Source as Group;
            }

            return null;
        }

        public bool HasSlotChildSlots(SlotType slotType)
        {
            if (null == slotType)
            {
                throw new ArgumentNullException("slotType");
            }

            return slotType
                .GetOutgoingEdges(AggregationType.Composite)
                .Select(edge => edge.Target)
                .OfType<SlotType>()
                .Any();
        }

        public bool HasSlotParentSlot(SlotType slotType)
        {
            if (null == slotType)
            {
                throw new ArgumentNullException("slotType");
            }

            var edges = slotType
                .GetIncomingEdges(AggregationType.Composite)
                .Select(edge => edge.Source)
                .OfType<SlotType>()
                .ToList();

            // A slot may have at most one parent slot; two or more parents throw instead of
            // returning true.
            if (edges.Count > 1)
            {
                throw new ProductDefinitionGraphException("Slot Type has more than one parent.");
            }

            return edges.Count == 1;
        }

        public bool IsArticleMappingConnectedToSlotType(ArticleMapping mapping, SlotType slotType)
        {
            if (null == mapping)
            {
                throw new ArgumentNullException("mapping");
            }

            if (null == slotType)
            {
                throw new ArgumentNullException("slotType");
            }

            // Counts every edge of the mapping, of any type and either direction, whose Target Id
            // equals the slot's, so a SlotTypesAssociation to the same slot counts as well.
            // Exactly one edge means connected, none means not connected, and several throw.
            // ConnectArticleMappingToSlotType and DisconnectArticleMappingFromSlotType both rely
            // on this check.
            var edges = mapping
                .Edges
                .Where(e => e.Target.Id == slotType.Id)
                .ToList();

            if (edges.Count > 1)
            {
                throw new ProductDefinitionGraphException("More than one connection exists between ArticleMapping and SlotType.");
            }

            return edges.Count == 1;
        }

        /// <summary>
        /// True when group is among the nodes found by the depth-first IncomingNodes search from
        /// potentialChild.
        /// </summary>
        public bool IsParentOfConditionedActionGroup(ConditionedActionGroup @group, ConditionedActionGroup potentialChild)
        {
            return Search<IXGraph, IXNode, IXEdge>
                .DepthFirst
                .IncomingNodes(this, potentialChild, null)
                .ToList()
                .OfType<ConditionedActionGroup>()
                .Contains(group);
        }

        /// <summary>
        /// Same ancestor test for logical operators.
        /// </summary>
        public bool IsParentOfLogicalOperator(LogicalOperator logicalOperator, LogicalOperator potentialChild)
        {
            return Search<IXGraph, IXNode, IXEdge>
                .DepthFirst
                .IncomingNodes(this, potentialChild, null)
                .ToList()
                .OfType<LogicalOperator>()
                .Contains(logicalOperator);
        }

        /// <summary>
        /// Sagt aus ob das Element Teil der Templategruppen Datenstruktur ist
        /// </summary>
        public bool IsPartOfTemplateGroupStructure(Group group)
        {
            // Rekursiver Fall
            // Abbruch, wenn Template erreicht wird
            if (group.Template)
            {
                return true;
            }

            // Climbs through GetParent, which for a Group follows only DefaultAssociation parents,
            // until it finds a group flagged Template. Reaching a group with no Group parent ends
            // in false. Example: template T holds A as a sub-group, and A holds B; B climbs to A,
            // A climbs to T, and T returns true.
            var parentInputElement = this.GetParent(group);

            // Abbruch, wenn kein Parent mehr existiert
            if (parentInputElement is Group)
            {
                return this.IsPartOfTemplateGroupStructure(parentInputElement as Group);
            }

            return false;
        }

        /// <summary>
        /// An option belongs to a template structure exactly when its group does; the OptionValue
        /// overload below adds one more step up, from value to option.
        /// </summary>
        public bool IsPartOfTemplateGroupStructure(Option option)
        {
            var parent = this.GetGroup(option);
            return this.IsPartOfTemplateGroupStructure(parent);
        }

        public bool IsPartOfTemplateGroupStructure(OptionValue optionValue)
        {
            var option = this.GetOption(optionValue);
            return this.IsPartOfTemplateGroupStructure(option);
        }

        /// <summary>
        /// Removes only an Association-aggregation MappingAssociation of the given mode that leaves
        /// mappingGroup. If there is none, nothing happens.
        /// </summary>
        public void RemoveMappingAssociationFromGroup(Group mappingGroup, MappingAssociationModes mode)
        {
            var mappingEdge = mappingGroup.Edges.OfType<MappingAssociation>().FirstOrDefault(
                edge =>
                edge.MappingAssociationMode == mode && edge.Aggregation == AggregationType.Association &&
                (Group)edge.Source == mappingGroup);

            if (mappingEdge != null)
            {
                this.RemoveEdge(mappingEdge);
            }
        }

        #endregion
        #endregion
    }
}
