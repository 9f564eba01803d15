/*
 * Gathers the operations a configuration wizard needs: reading options, groups, articles,
 * defaults, graphics and texts from a graph, editing options, loading product definition graphs
 * either bare or restored from graph path values, and sending and subscribing to messages keyed by
 * MessageTypes. Most queries take the graph as an argument rather than holding one.
 * GetGraphPathValues returns exactly the type that the restoring GetProductDefinitionGraph
 * overloads accept, so a graph's state can be read out and later fed back in.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.AppComponents;
using Cyravex.Business.Model;
using Cyravex.Collections.Generic;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.Messaging;
using Cyravex.Units;

namespace Cyravex.Base.Services
{
    public interface IConfigurationWizardService
    {
        string ApplicationName { get; }

        /// <summary>
        /// Both converters take and return object, so callers must cast the result themselves.
        /// </summary>
        object ConvertToBooleanEnum(object value);
        object ConvertToNullableBoolean(object value);
        /// <summary>
        /// CreateProductTypeWithArticles differs from CreateArticle only by taking an extra
        /// business object beside the articles and target.
        /// </summary>
        void CreateArticle(IXGraph graph, IEnumerable<IArticle> articles, IBusinessObject target);
        void CreateProductTypeWithArticles(IXGraph graph, IBusinessObject businessObject, IEnumerable<IArticle> articles, IBusinessObject target);
        /// <summary>
        /// Takes the same option, optionValue, newValue and count arguments as
        /// IAccessoryTypeReader.EditOption, but also the graph, and returns the articles instead of
        /// nothing.
        /// </summary>
        IEnumerable<IArticle> EditOption(IXGraph graph, IBusinessObject option, IBusinessObject optionValue, object newValue, int count);
        ApplicationViewStates GetApplicationViewState();
        IArticle GetArticle(IXGraph graph, IBusinessObject businessObject);
        /// <summary>
        /// An int per business object, next to GetArticles overloads for the whole graph or for one
        /// business object.
        /// </summary>
        int GetArticleCount(IXGraph graph, IBusinessObject businessObject);
        IEnumerable<IArticle> GetArticles(IXGraph graph);
        IEnumerable<IArticle> GetArticles(IXGraph graph, IBusinessObject businessObject);

        /// <summary>
        /// Returns all assistant or flat groups from a given graph
        /// </summary>
        /// <param name="graph">The graph</param>
        /// <returns>Collection of groups</returns>
        IEnumerable<IBusinessObject> GetAssistantGroups(IXGraph productDefinitionGraph);

        IBusinessObject GetDefaultValue(IXGraph graph, IBusinessObject option);
        IBusinessObject GetGraphic(IXGraph graph, IBusinessObject option);
        /// <summary>
        /// Takes an IProcessableGraph, unlike the other queries here, which take IXGraph.
        /// </summary>
        IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValues(IProcessableGraph graph);
        /// <summary>
        /// returnGroupType is optional and defaults to AllGroups.
        /// </summary>
        IEnumerable<IBusinessObject> GetGroups(IXGraph graph, IBusinessObject businessObject, ReturnGroupTypes returnGroupType = ReturnGroupTypes.AllGroups);
        IEnumerable<IBusinessObject> GetListValues(IXGraph graph, IBusinessObject option);
        /// <summary>
        /// preferredProductFamily is optional and defaults to null.
        /// </summary>
        string GetLocaleText(object obj, TextTypes textType, string preferredProductFamily = null);

        /// <summary>
        /// Returns all options in a given graph filterd by the given business object
        /// </summary>
        /// <param name="graph">The Graph</param>
        /// <param name="businessObject">The business object</param>
        /// <returns>Collection of available options</returns>
        IEnumerable<IBusinessObject> GetOptions(IXGraph graph, IBusinessObject businessObject);

        /// <summary>
        /// Overload filtering by a predicate over business objects instead of by a given business
        /// object.
        /// </summary>
        IEnumerable<IBusinessObject> GetOptions(IXGraph graph, Func<IBusinessObject, bool> predicate);

        string GetOptionType(IBusinessObject option);
        IBusinessObject GetProductDefinition(IXGraph productDefinitionGraph);
        /// <summary>
        /// Only overload returning IXGraph and taking no graph path values; restoreError is an out
        /// flag the caller reads after the call.
        /// </summary>
        IXGraph GetProductDefinitionGraph(IBusinessObject businessObject, out bool restoreError);
        IProcessableGraph GetProductDefinitionGraph(IBusinessObject businessObject, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, out bool restoreError);
        /// <summary>
        /// Same inputs as the previous overload, but without the restoreError out flag.
        /// </summary>
        IProcessableGraph GetProductDefinitionGraph(IBusinessObject businessObject, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues);
        /// <summary>
        /// Builds the graph from a file path and a root element id rather than from a business
        /// object.
        /// </summary>
        IProcessableGraph GetProductDefinitionGraph(string filePath, string rootElementId);
        IBusinessObject GetSelectedBusinessObject();
        /// <summary>
        /// Each tuple pairs two business objects.
        /// </summary>
        IEnumerable<Tuple<IBusinessObject, IBusinessObject>> GetSelectionOptionFromAssistantGroup(IXGraph graph, IBusinessObject businessObject);
        IBusinessObject GetStartGroup(IXGraph graph, IBusinessObject selectedBusinessObject);
        /// <summary>
        /// itemSelectedAction is a callback the caller supplies, receiving a string.
        /// </summary>
        ITechnicalCompareArea GetTechnicalCompareArea(bool shouldArticleCompare, IEnumerable<object> additionalInfos, Action<string> itemSelectedAction);
        IEnumerable<Tuple<string, ValueWithUnit>> GetTechnicalDatas(string id);
        IEnumerable<Cyravex.Business.ValueObjects.TechnicalStructureObject> GetTechnicalStructure(string productGroupId);
        bool IsConfigurationIncomplete(IXGraph graph, IBusinessObject target);
        bool IsOptionType(IBusinessObject option, OptionTypes type);
        bool IsOptionValueType(IBusinessObject optionValue, OptionValueTypes type);
        void RegistOnApplicationStateMachine(Object moduleInfo);
        /// <summary>
        /// The observer is registered together with a filter taking two objects and returning
        /// nested sequences; UnregistOnChangedTrackingService removes it by the observer alone.
        /// </summary>
        void RegistOnChangedTrackingService(IObserver observer, Func<object, object, IEnumerable<IEnumerable<object>>> notificationFilter);
        void SendMessage(MessageTypes messageType, object sender, object additionalInformation);
        void SetDefaultValue(IBusinessObject option, object value);
        bool ShowKompaTool(string deviceType);
        /// <summary>
        /// UnsubscribeMessage takes the same MessageTypes and Action&lt;Message&gt; pair that was
        /// passed here.
        /// </summary>
        void SubscribeMessage(MessageTypes messageType, Action<Message> action);
        void UnregistOnChangedTrackingService(IObserver observer);
        void UnsubscribeMessage(MessageTypes messageType, Action<Message> action);
        void UpdateSelectedOptions(IXGraph productDefinitionGraph, IBusinessObject businessObject);
    }
}
