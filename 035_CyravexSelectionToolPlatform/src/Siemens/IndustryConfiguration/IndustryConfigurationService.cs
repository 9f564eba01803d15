using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    /// <summary>
    /// Reads and writes the industry configuration exchange XML: the caller of the exchange, the
    /// saved solution in the private part and the devices and articles in the public part.
    /// </summary>
    public class IndustryConfigurationService : IIndustryConfigurationService
    {
        /// <summary>
        /// A given namespace wins; else the one the prefix names on the root; else the root's own
        /// declaration is used.
        /// </summary>
        private static XNamespace GetNamespace(XElement element, string namespacePrefix, XNamespace ns)
        {
            return ns ?? (string.IsNullOrEmpty(namespacePrefix) ? null : element.GetNamespaceOfPrefix(namespacePrefix));
        }

        public ISolutionGraph Deserialze(string file, out IEnumerable<KeyValuePair<string, string>> callerAttributes, string namespacePrefix = null, XNamespace ns = null)
        {
            return Deserialze(XElement.Load(file), out callerAttributes, namespacePrefix, ns);
        }

        /// <summary>
        /// The element must hold a caller; the solution is the saved data of the private part,
        /// null when there is none.
        /// </summary>
        public ISolutionGraph Deserialze(XElement element, out IEnumerable<KeyValuePair<string, string>> callerAttributes, string namespacePrefix = null, XNamespace ns = null)
        {
            var deserializer = new IndustryConfigurationDeserializer();
            deserializer.Deserialize(element, GetNamespace(element, namespacePrefix, ns));
            callerAttributes = deserializer.Caller.GetAttributes().ToList();
            return deserializer.Graph;
        }

        /// <summary>
        /// Builds a new solution from the component groups of the public part; the caller is
        /// optional here.
        /// </summary>
        public ISolutionGraph DeserializePublic(XElement rootElement, out IEnumerable<KeyValuePair<string, string>> callerAttributes, string namespacePrefix, XNamespace ns = null)
        {
            var deserializer = new IndustryConfigurationDeserializer();
            deserializer.Deserialize(rootElement, GetNamespace(rootElement, namespacePrefix, ns), true);
            var callerElement = rootElement.DescendantsAndSelf().FirstOrDefault(element => element.Name.LocalName == CallerElement.Xml.Elements.Caller);
            callerAttributes = callerElement == null ? Enumerable.Empty<KeyValuePair<string, string>>() : ((CallerElement)callerElement).GetAttributes().ToList();
            return deserializer.Graph;
        }

        /// <summary>
        /// industryConfiguration / business with the private part (the solution saved as data)
        /// and the public part (one component group per device, one component per article with
        /// its text in the current culture).
        /// </summary>
        public XElement Serialize(ISolutionGraph graph, IProductService productService, ILocaleAppComponent localAppComponent, IndustryConfigurationValues.CheckStates checkStatus,
            string configuratorName, string configuratorVersion, string xmlVersion = IndustryConfigurationValues.DefaultXmlVersion, string namespacePrefix = null, XNamespace ns = null)
        {
            var factory = new IndustryConfigurationFactory();

            var root = factory.CreateIndustryConfigurationElement();
            root.SetNamespace(namespacePrefix, ns);
            var rootElement = root.ToXElement(null != ns && !string.IsNullOrEmpty(namespacePrefix));

            var business = factory.CreateBusinessElement(checkStatus, configuratorName, configuratorVersion, xmlVersion);
            business.SetNamespace(namespacePrefix, ns);
            var businessElement = business.ToXElement();
            rootElement.Add(businessElement);

            var privatePart = factory.CreatePrivateElement(new SaveDataElement(SerializationHelper.Serialize(graph)));
            privatePart.SetNamespace(namespacePrefix, ns);
            privatePart.SaveData.SetNamespace(namespacePrefix, ns);
            businessElement.Add(privatePart.ToXElement());

            var publicPart = factory.CreatePublicElement();
            publicPart.SetNamespace(namespacePrefix, ns);
            var publicElement = publicPart.ToXElement();
            businessElement.Add(publicElement);

            CultureInfo culture = localAppComponent.CurrentCulture;
            foreach (var device in graph.GetDevices())
            {
                var group = factory.CreateComponentGroupElement(device.Name);
                group.SetNamespace(namespacePrefix, ns);
                var groupElement = group.ToXElement();
                foreach (var article in graph.GetArticles(device))
                {
                    var component = factory.CreateComponentElement(productService.GetArticleText(article.Mlfb, culture), article.Mlfb,
                        article.ProposedOrderQuantity.ToString(CultureInfo.InvariantCulture));
                    component.SetNamespace(namespacePrefix, ns);
                    groupElement.Add(component.ToXElement());
                }

                publicElement.Add(groupElement);
            }

            return rootElement;
        }
    }
}
