/*
 * Declares the operations that build a product definition graph and read it back. Builders attach
 * articles, options, groups, conditioned actions with their logical operators, expressions and
 * operands, prices and IPC data. Readers follow the same associations in the other direction, for
 * example from an option value to its option, group or article, or from an action to its
 * expressions and operands. Many members are overloads keyed on a different element type, and
 * several take a params array so that one call can attach any number of children. The
 * conditioned-action sorter caches the results of GetArticleOption and GetOrderedArticles for each
 * graph, so an existing cache does not see changes made after those calls.
 */
namespace Cyravex.Business.ProductDefinition.Model
{
    using System;
    using System.Collections.Generic;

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
    using Cyravex.Graph;

    /// <summary>
    /// Graph of a product definition: its groups, options, articles, conditioned actions and the
    /// associations between them, as <see cref="ProductDefinitionGraph"/> builds and reads it.
    /// </summary>
    public interface IProductDefinitionGraph : IXGraph
    {
        /// <summary>
        /// Because the expressions are a params array, callers can pass one, several or none.
        /// </summary>
        void AddActionExpressions(ConditionedAction conditionedAction, params ActionExpression[] actionExpression);

        void AddArticle(InputElement parent, params Article.Article[] articles);

        /// <summary>
        /// Each tuple pairs an article with an ArticleOptionValue, the same shape that
        /// GetOrderedArticles(ArticleOption) returns.
        /// </summary>
        void AddArticleOption(ArticleOption option, params Tuple<Article.Article, ArticleOptionValue>[] articles);

        /// <summary>
        /// One overload places the action under a ConditionedActionGroup; the overload below takes
        /// no group.
        /// </summary>
        void AddConditionedAction(ConditionedAction conditionedAction, ConditionedActionGroup parentGroup);

        void AddConditionedAction(ConditionedAction conditionedAction);

        void AddExpressions(LogicalOperator logicalOperator, params ConditionExpression[] expressions);

        void AddIpcProperties(Group ipcProductTypeGroup, IpcProperties ipcProperties);

        void AddLogicalOperator(ConditionedAction action, LogicalOperator @operator);

        /// <summary>
        /// Takes one left operand and a sequence of right operands rather than a params array.
        /// </summary>
        void AddOperandsToExpression(Operand leftOperand, IEnumerable<Operand> rightOperands);

        void AddOptionValues(OptionList option, IEnumerable<OptionListValue> values);

        void AddOptions(Group group, params Option[] options);

        void AddOptions(Group group, IEnumerable<Option> options);

        void AddPreConfiguredIpc(IpcProperties ipcProperties, PreConfiguredIpc preConfiguredIpc);

        void AddPrice(DeliveryElement targetElement, Price price);

        void AddPriceGroup(PriceGroup priceGroup);

        void AddPriceOperation(DeliveryElement sourceElement, DeliveryElement targetElement, PriceOperation priceOp, PriceType priceType);

        void AddTemplateSubGroups(Group group, params Group[] subGroups);

        void AddTemplateSubGroups(ProductDefinition productDefinition, params Group[] subGroups);

        ArticleMappingContainer CreateOrGetContainer(ArticleMappingContainerType type);

        void DeleteSelectedProductType();

        IEnumerable<ActionExpression> GetActionExpressions(ConditionedAction conditionedAction);

        IEnumerable<ArticleMapping> GetAllAccessoryMappingsForContainer(ArticleMappingContainer articleMappingContainer);

        /// <summary>
        /// Matches on the article's Mlfb string together with both a mapping type and a container
        /// type.
        /// </summary>
        IEnumerable<ArticleMapping> GetAllArticleMappingsForArticle(string articleMlfb, ArticleMappingType mappingTypeToFind, ArticleMappingContainerType containerType);

        IEnumerable<ArticleMappingContainer> GetAllMappingContainers(ArticleMappingContainerType articleMappingContainerType);

        IEnumerable<ArticleMapping> GetAllModuleMappingsForContainer(ArticleMappingContainer articleMappingContainer);

        IEnumerable<Group> GetAllProductTypes();

        IEnumerable<SlotType> GetAllSlotTypes();

        IEnumerable<SlotType> GetAllSlotTypesForCompositeSlot(SlotType slotType);

        Article.Article GetArticle(ArticleOptionValue articleOptionValue);

        CountAssociation GetArticleAssociation(ArticleOptionValue articleOptionValue);

        IEnumerable<ArticleGroup> GetArticleGroups();

        ArticleOption GetArticleOption(ArticleOptionValue optionValue);

        IEnumerable<Article.Article> GetArticles();

        /// <summary>
        /// associatedValueName is optional and defaults to null.
        /// </summary>
        IEnumerable<ArticleMapping> GetAttachedAccessoryMappings(ArticleMapping moduleMapping, string associatedValueName = null);

        IEnumerable<ConditionExpression> GetConditionExpressions(LogicalOperator logicalOperator);

        IEnumerable<ConditionExpression> GetConditionExpressions(ConditionedAction conditionedAction);

        ConditionedAction GetConditionedAction(LogicalOperator logicalOperator);

        ConditionedAction GetConditionedAction(Expression expression);

        /// <summary>
        /// The search level defaults to GraphSearchLevels.Recursive unless the caller passes
        /// another level, both here and in the overload below.
        /// </summary>
        IEnumerable<ConditionedAction> GetConditionedActions(ConditionedActionGroup conditionedActionGroup, GraphSearchLevels graphSearchLevels = GraphSearchLevels.Recursive);

        IEnumerable<ConditionedAction> GetConditionedActions(GraphSearchLevels graphSearchLevels = GraphSearchLevels.Recursive);

        IEnumerable<ConditionedAction> GetConditionedActions(InputElement operand);

        IEnumerable<ConditionedAction> GetConditionedActionsFromInputElement(InputElement operand);

        Group GetCopiedTemplateGroup(InputElement inputElement);

        ArticleOptionValue GetDefaultArticle(ArticleOption option);

        OptionValue GetDefaultOptionValue(ListOptionBase option);

        IEnumerable<Expression> GetExpressions(ConditionedAction conditionedAction);

        Graphic GetGraphic(GraphicOption graphicOption);

        IEnumerable<GraphicArea> GetGraphicAreas(GraphicOption graphicOption);

        IEnumerable<Graphic> GetGraphics();

        Group GetGroup(Option option);

        Group GetGroup(OptionValue optionValue);

        IEnumerable<Group> GetGroupsFromParent(Group parentGroup);

        IEnumerable<Group> GetGroupsFromParent(ProductDefinition productDefinition);

        IEnumerable<Group> GetGroupsFromTemplate(Group templateGroup);

        IEnumerable<Group> GetGroupsRecursive(Group startGroup);

        IEnumerable<T> GetIdentifiableAssociations<T>() where T : IdentifiableAssociation;

        /// <summary>
        /// Defaults to AggregationType.Composite. The predicate overload below takes a Func&lt;T,
        /// bool&gt; instead, so a single call cannot use both an aggregation type and a predicate.
        /// </summary>
        IEnumerable<T> GetIncomingAssociations<T>(InputElement inputElement, AggregationType aggregationType = AggregationType.Composite) where T : IdentifiableAssociation;

        IEnumerable<T> GetIncomingAssociations<T>(InputElement inputElement, Func<T, bool> predicate) where T : IdentifiableAssociation;

        InputElement GetInputElement(string id);

        IEnumerable<T> GetInputElements<T>() where T : InputElement;

        /// <summary>
        /// This non-generic overload takes the element type at run time, for callers that lack a
        /// compile-time type argument.
        /// </summary>
        IEnumerable<InputElement> GetInputElements(Type type);

        LogicalOperator GetLogicalOperator(ConditionedAction action);

        LogicalOperator GetLogicalOperator(ConditionExpression expression);

        IEnumerable<LogicalOperator> GetLogicalOperators(LogicalOperator logicalOperator);

        IEnumerable<NetworkInterface> GetNetworkInterfaces(InputElement inputElement);

        IEnumerable<Operand> GetOperands(Expression expression);

        /// <summary>
        /// Narrows the operands of an expression by OperandPositions; the overload above takes no
        /// position.
        /// </summary>
        IEnumerable<Operand> GetOperands(Expression expression, OperandPositions position);

        ListOptionBase GetOption(OptionValue optionValue);

        OptionList GetOptionList(OptionListValue optionValue);

        IEnumerable<OptionListValue> GetOptionListValuesFromOption(OptionList option);

        IEnumerable<OptionValue> GetOptionValues(Option option);

        IEnumerable<Option> GetOptionsFromGroup(Group group);

        /// <summary>
        /// SorterCache keeps only Item1 of these tuples and stores them in the order returned.
        /// </summary>
        IEnumerable<Tuple<Article.Article, ArticleOptionValue>> GetOrderedArticles(ArticleOption option);

        /// <summary>
        /// baseElement is optional and defaults to null.
        /// </summary>
        IEnumerable<Article.Article> GetOrderedArticles(ProductDefinitionElement baseElement = null);

        /// <summary>
        /// Unlike the incoming look-up, this has no aggregation-type parameter; the overload below
        /// filters by predicate instead.
        /// </summary>
        IEnumerable<T> GetOutgoingAssociations<T>(InputElement inputElement) where T : IdentifiableAssociation;

        IEnumerable<T> GetOutgoingAssociations<T>(InputElement inputElement, Func<T, bool> predicate) where T : IdentifiableAssociation;

        InputElement GetParent(InputElement inputElement);

        Group GetParentGroup(Group group);

        ProductDefinition GetProductDefinition();

        Group GetSelectedProductType();

        SlotTypesAssociation GetSlotTypesAssociation(SlotType slot, ArticleMapping mapping);

        IEnumerable<SlotType> GetSlotTypesForArticleMapping(ArticleMapping mapping);

        Group GetTemplateGroup(Group subGroup);

        /// <summary>
        /// Overloaded for a Group, an Option and an OptionValue.
        /// </summary>
        bool IsPartOfTemplateGroupStructure(Group group);

        bool IsPartOfTemplateGroupStructure(Option option);

        bool IsPartOfTemplateGroupStructure(OptionValue optionValue);

        /// <summary>
        /// Both readable and writable on the graph.
        /// </summary>
        ProductLevels ProductLevel { get; set; }
    }
}
