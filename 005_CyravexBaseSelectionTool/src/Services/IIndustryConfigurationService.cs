using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Cyravex.Base.SelectionTool.Services
{
    /// <summary>
    /// service for serialization and deserialization of different industry configuration formats
    /// </summary>
    public interface IIndustryConfigurationService
    {
        /// <summary>
        /// deserializes an xml-file with a namespacePrefix or a namespace and returns the corresponding solution graph as well as the caller attributes (for team foundation server)
        /// </summary>
        /// <param name="file">the file to deserialize</param>
        /// <param name="callerAttributes">the caller attributes from the rootElement</param>
        /// <param name="namespacePrefix">a prefix for the namespace if ns is null</param>
        /// <param name="ns">the namespace</param>
        /// <returns>the solution graph construct after deserialization</returns>
        ISolutionGraph Deserialze(string file, out IEnumerable<KeyValuePair<string, string>> callerAttributes, string namespacePrefix = null, XNamespace ns = null);

        /// <summary>
        /// deserializes the corresponding solution graph as well as the caller attributes (for team foundation server) from a xml-element 
        /// </summary>
        /// <param name="element">the xml-element with a sga industry configuration</param>
        /// <param name="callerAttributes">the caller attributes from the rootElement</param>
        /// <param name="namespacePrefix">a prefix for the namespace if ns is null</param>
        /// <param name="ns">the namespace</param>
        /// <returns>the solution graph construct after deserialization</returns>
        ISolutionGraph Deserialze(XElement element, out IEnumerable<KeyValuePair<string, string>> callerAttributes, string namespacePrefix = null, XNamespace ns = null);

        /// <summary>
        /// deserialize an xml-element with a namespacePrefix or a namespace and returns the corresponding solution graph as well as the caller attributes (for team foundation server).
        /// </summary>
        /// <param name="rootElement">xml-element with the information</param>
        /// <param name="callerAttributes">the caller attributes from the rootElement</param>
        /// <param name="namespacePrefix">a prefix for the namespace if ns is null</param>
        /// <param name="ns">the namespace</param>
        /// <returns>the solution graph construct after deserialization</returns>
        ISolutionGraph DeserializePublic(XElement rootElement, out IEnumerable<KeyValuePair<string, string>> callerAttributes, string namespacePrefix, XNamespace ns = null);

        /// <summary>
        /// serializes a solution graph construct into an xml-element
        /// </summary>
        /// <param name="graph">solution graph construct</param>
        /// <param name="productService">the product service</param>
        /// <param name="checkStatus">check state of this solution</param>
        /// <param name="namespacePrefix">a prefix for the namespace if ns is null</param>
        /// <param name="ns">the namespace</param>
        XElement Serialize(ISolutionGraph graph, IProductService productService, ILocaleAppComponent localAppComponent, IndustryConfigurationValues.CheckStates checkStatus, string configuratorName, string configuratorVersion,  string xmlVersion = IndustryConfigurationValues.DefaultXmlVersion, string namespacePrefix = null, XNamespace ns = null);
    }
}
