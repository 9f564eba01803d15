/*
 * Rebuilds a solution graph from an industry configuration document in one of two modes, chosen by
 * Deserialize. With onlyPublic it creates a fresh graph and walks the document through the
 * inherited Visit; the overrides here turn each component group into a device and each component
 * into an accessory article. Otherwise it reads the required caller element and restores a
 * serialized graph from saveData. The walk keeps per-group state in fields (current device,
 * communication counts, Z options), so it depends on document order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Runtime.Serialization;
using Cyravex.ServiceLocation;
using Cyravex.Xml;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    public class IndustryConfigurationDeserializer : IndustryConfigurationVisitor
    {
        /// <summary>
        /// Counts from the current group's communicationCountDP and communicationCountPN
        /// attributes. CreateDevice replaces them for every group, and they are used after that
        /// group's components are added.
        /// </summary>
        private int _communicationProfibusCount;
        private int _communicationProfinetCount;
        /// <summary>
        /// Device of the component group being visited. Components add their articles to it, so it
        /// must be set before VisitComponent runs.
        /// </summary>
        private Device _device;
        private IDeviceFactoryService _deviceFactoryService;
        /// <summary>
        /// Kept across calls: a later Deserialize with no namespace argument and no declaration on
        /// the root reuses the previous one.
        /// </summary>
        private XNamespace _namespace;
        private IProductService _productService;
        /// <summary>
        /// Z options of the current component; starts null and is reset to empty after each
        /// component.
        /// </summary>
        private string _zOptions;
        public CallerElement Caller { get; set; }

        /// <summary>
        /// Resolved from the service locator on first use and then cached; ProductService works the
        /// same way.
        /// </summary>
        public IDeviceFactoryService DeviceFactoryService
        {
            get { return _deviceFactoryService ?? (_deviceFactoryService = ServiceLocator.Current.GetInstance<IDeviceFactoryService>()); }
        }

        /// <summary>
        /// Set by either mode. In the saveData mode it keeps its previous value (null on a new
        /// instance) when saveData is missing or has no text.
        /// </summary>
        public ISolutionGraph Graph { get; private set; }

        public IProductService ProductService
        {
            get { return _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>()); }
        }

        /// <summary>
        /// Builds the accessory's order number from orderNo plus the collected Z options: orderNo
        /// "X" with _zOptions "A+B+" becomes "X-Z A+B". Quantity goes through Convert.ToInt32, so a
        /// null string gives 0 and non-numeric text throws a FormatException.
        /// </summary>
        private void AddArticleToDevice(XElement element)
        {
            string orderNo = element.GetAttributeValue(ComponentElement.Xml.Attributes.OrderNo);
            if (!string.IsNullOrEmpty(_zOptions))
            {
                orderNo = orderNo + "-Z " + _zOptions.TrimEnd('+');
            }

            string quantityString = element.GetAttributeValue(ComponentElement.Xml.Attributes.Quantity);
            string description = element.GetAttributeValue(ComponentElement.Xml.Attributes.Description);
            var newArticle = Graph.CreateAccessory(_device, orderNo);
            newArticle.SetProperty(ArticleProperties.Keys.ArticleText.ToString(), description, true);
            newArticle.ProposedOrderQuantity = Convert.ToInt32(quantityString);
            newArticle.SetProperty(GraphProperties.Article.CreatedBySizer.ToString(), true);
        }

        /// <summary>
        /// Adds one Profibus interface per DP count, then one Profinet interface per PN count; a
        /// zero or negative count adds none.
        /// </summary>
        private void AddNetworkInterfaces(Article article)
        {
            for (int i = 0; i < _communicationProfibusCount; i++)
            {
                AddProfibusNetworkInterface(article);
            }

            for (int i = 0; i < _communicationProfinetCount; i++)
            {
                AddProfinetNetworkInterface(article);
            }
        }

        private void AddProfibusNetworkInterface(Article module)
        {
            // Interface with id "0", the Profibus type and name "2", flagged as created by an auto
            // rule; ArticleHelper attaches it and its ports to the module in Graph.
            var networkInterface = SolutionFactory.CreateNetworkInterface("0",
                                                                          "Profibus",
                                                                          0,
                                                                          false);
            networkInterface.SetProperty(GraphProperties.NetworkInterface.CreatedByAutoRule.ToString(), true.ToString(), true);
            networkInterface.Name = "2";
            ArticleHelper.AddNetworkInterfaceAndPorts(Graph, module, networkInterface);
        }

        private void AddProfinetNetworkInterface(Article module)
        {
            // Same as the Profibus case, but with the Profinet type and name "1".
            var networkInterface = SolutionFactory.CreateNetworkInterface("0",
                                                                          "Profinet",
                                                                          0,
                                                                          false);
            networkInterface.SetProperty(GraphProperties.NetworkInterface.CreatedByAutoRule.ToString(), true.ToString(), true);
            networkInterface.Name = "1";
            ArticleHelper.AddNetworkInterfaceAndPorts(Graph, module, networkInterface);
        }

        /// <summary>
        /// Creates the group's device in the solution's first project. It uses the factory for the
        /// type from GetDeviceType and the group's name attribute, then applies device properties
        /// and reloads both communication counts for this group.
        /// </summary>
        private Device CreateDevice(XElement childElement)
        {
            Solution solution = Graph.GetSolution();
            Project project = Graph.GetProjects(solution).FirstOrDefault();
            string deviceType = GetDeviceType(childElement);
            IDeviceFactory factory = DeviceFactoryService.GetFactory(deviceType, Graph);
            string deviceName = childElement.GetAttributeValue(ComponentElement.Xml.Attributes.Name);
            Device device = factory.CreateDevice(project, deviceName);
            var articles = new[] {"S7_1500", "ET200_SP", "ET200_PRO"};
            // For S7_1500, ET200_SP and ET200_PRO devices with an orderNo, an order number without
            // a dot is added as a CPU article marked as created by the sizer. One with a dot is
            // only stored as the SizerBasisCpuMlfb device property. Drive system devices skip this
            // step.
            if (articles.Contains(device.DeviceTypeId) && childElement.GetAttributeValue(ComponentElement.Xml.Attributes.OrderNo) != null)
            {
                string orderNo = childElement.GetAttributeValue(ComponentElement.Xml.Attributes.OrderNo);
                if (!orderNo.Contains("."))
                {
                    Article deviceCpu = factory.AddArticle(orderNo);
                    deviceCpu.SetProperty(GraphProperties.Article.CreatedBySizer.ToString(), true);
                }
                else
                {
                    device.SetProperty(Cyravex.Business.SelectionTool.Model.DeviceProperties.Keys.SizerBasisCpuMlfb.ToString(), orderNo);
                }
            }
            SetDeviceProperties(childElement, deviceName, device);

            _communicationProfibusCount = GetCountOfProfibusCommunication(childElement);
            _communicationProfinetCount = GetCountOfProfinetCommunication(childElement);

            return device;
        }

        public void Deserialize(XElement rootElement, XNamespace @namespace = null, bool onlyPublic = false)
        {
            if ((null != @namespace))
            {
                _namespace = @namespace;
            }
            else
            {
                // Without an explicit namespace, the first namespace-declaring attribute on the
                // root supplies it; if there is none, the lookups below use unqualified names.
                var namespaceAttribute = rootElement.GetAttributesWithNamespaceDeclaration().FirstOrDefault();
                if (namespaceAttribute != null)
                {
                    _namespace = namespaceAttribute.Value;
                }
            }

            if (onlyPublic)
            {
                DeserialzePublicElement(rootElement);
            }
            else
            {
                // Caller is read before saveData and is required: a missing caller element reaches
                // DeserializeCaller as null and throws, even when saveData is present.
                XElement callerElement = null == _namespace
                                             ? rootElement.Descendants("caller").FirstOrDefault()
                                             : rootElement.Descendants(_namespace + "caller").FirstOrDefault();
                DeserializeCaller(callerElement);
                XElement saveDataElement = null == _namespace
                                               ? rootElement.Descendants("saveData").FirstOrDefault()
                                               : rootElement.Descendants(_namespace + "saveData").FirstOrDefault();
                // A missing saveData element ends deserialization with Caller set and Graph
                // untouched.
                if (saveDataElement == null)
                {
                    return;
                }

                DeserialzeSaveData(saveDataElement);
            }
        }

        private void DeserializeCaller(XElement element)
        {
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }
            // Only the local name is checked, matching the namespace-aware lookup in Deserialize.
            // The assignment uses CallerElement's implicit conversion, which can throw for a
            // missing or unknown action.
            if (CallerElement.Xml.Elements.Caller != element.Name.LocalName)
            {
                throw new IndustryConfigurationException("missing caller element");
            }

            Caller = element;
        }

        private void DeserialzePublicElement(XElement rootElement)
        {
            // A fresh graph with one solution and one project, so that CreateDevice, which takes
            // the solution's first project, has somewhere to put devices.
            Graph = SolutionFactory.CreateGraph();
            Graph.CreateSolution("Mock-Sizer-Solution");
            Graph.CreateProject(Graph.GetSolution(), "Mock-Sizer-Project");
            Visit(rootElement);
        }

        private void DeserialzeSaveData(XElement element)
        {
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }
            if ("saveData" != element.Name.LocalName)
            {
                throw new IndustryConfigurationException("missing saveData element");
            }

            // An empty saveData element leaves Graph as it was. Otherwise SaveDataElement.ToData
            // turns its content into data, which is deserialized as an ISolutionGraph.
            if (!string.IsNullOrEmpty(element.Value))
            {
                var data = SaveDataElement.ToData(element);
                Graph = SerializationHelper.Deserialize<ISolutionGraph>(data);
            }
        }

        /// <summary>
        /// Picks the device's first article whose Mlfb is absent from the product service's full
        /// MLFB list, falling back to the device's first article; returns null only when the device
        /// has no articles.
        /// </summary>
        private Article GetArticleForNetworkInterfaces()
        {
            List<Article> articles = Graph.GetArticles(_device).ToList();
            IEnumerable<string> dictAllArticles = ProductService.GetAllMlfb(EditionsFilterMode.All);
            Article cpuArticle = articles.FirstOrDefault(article => !dictAllArticles.Contains(article.Mlfb));

            return cpuArticle ?? articles.FirstOrDefault();
        }

        /// <summary>
        /// Returns 0 when the attribute is absent or not an integer: "2" gives 2, "two" gives 0.
        /// </summary>
        private static int GetCountOfProfibusCommunication(XElement childElement)
        {
            if (null == childElement.GetAttributeValue(ComponentElement.Xml.Attributes.CommunicationCountDp))
            {
                return 0;
            }
            int value;
            return int.TryParse(childElement.GetAttributeValue(ComponentElement.Xml.Attributes.CommunicationCountDp),
                                out value)
                       ? value
                       : 0;
        }

        /// <summary>
        /// Same rule as the Profibus count, applied to communicationCountPN.
        /// </summary>
        private static int GetCountOfProfinetCommunication(XElement childElement)
        {
            if (null == childElement.GetAttributeValue(ComponentElement.Xml.Attributes.CommunicationCountPn))
            {
                return 0;
            }
            int value;
            return int.TryParse(childElement.GetAttributeValue(ComponentElement.Xml.Attributes.CommunicationCountPn),
                                out value)
                       ? value
                       : 0;
        }

        /// <summary>
        /// Maps a group to a device factory key. A missing type, or any type other than S7-1500
        /// (case ignored), gives SizerDriveSystem. For S7-1500 the orderNo decides: none gives
        /// S7_1500; a dot or ET200_SP membership gives ET200_SP; ET200_PRO membership gives
        /// ET200_PRO; anything else gives S7_1500. For example, "s7-1500" with a dotted orderNo
        /// gives ET200_SP.
        /// </summary>
        private string GetDeviceType(XElement childElement)
        {
            string deviceTypeSizerFormat = childElement.GetAttributeValue(ComponentElement.Xml.Attributes.Type);
            if (string.IsNullOrEmpty(deviceTypeSizerFormat))
            {
                return "SizerDriveSystem";
            }
            if (!string.Equals(deviceTypeSizerFormat, ComponentElement.Xml.TypeValues.S71500, StringComparison.InvariantCultureIgnoreCase))
            {
                return "SizerDriveSystem";
            }

            string mlfb = childElement.GetAttributeValue(ComponentElement.Xml.Attributes.OrderNo);
            if (string.IsNullOrEmpty(mlfb))
            {
                return "S7_1500";
            }

            if (ProductService.IsMemberOfDeviceType(mlfb, "ET200_SP") || mlfb.Contains("."))
            {
                return "ET200_SP";
            }
            if (ProductService.IsMemberOfDeviceType(mlfb, "ET200_PRO"))
            {
                return "ET200_PRO";
            }

            return "S7_1500";
        }

        /// <summary>
        /// Records the group's name, marks the device as locked (stored as the text "True") and as
        /// created by the sizer, and adds referenceID only when it is non-empty.
        /// </summary>
        private void SetDeviceProperties(XElement childElement, string deviceName, Device device)
        {
            device.SetProperty(DeviceProperties.Keys.SizerDeviceName.ToString(), deviceName);
            device.SetProperty(GraphProperties.Device.Locked.ToString(), true.ToString());
            device.SetProperty(DeviceProperties.Keys.SizerDeviceName.ToString(), deviceName);
            device.SetProperty(GraphProperties.Device.CreatedBySizer.ToString(), true);
            string referenceId = childElement.GetAttributeValue(ComponentElement.Xml.Attributes.ReferenceId);
            if (string.IsNullOrEmpty(referenceId))
            {
                return;
            }

            device.SetProperty(GraphProperties.Device.ReferenceId.ToString(), referenceId);
        }

        /// <summary>
        /// Sets the solution's SizerStatus. It is true when the business element has no status
        /// attribute; otherwise it is true only for "complete" in any case, so "empty" gives false.
        /// Graph must already exist.
        /// </summary>
        private void SetStatusProperty(XElement element)
        {
            string value = element.GetAttributeValue("status");
            Solution solution = Graph.GetSolution();
            if (value == null)
            {
                solution.SetProperty(GraphProperties.Project.SizerStatus.ToString(), true);
                return;
            }
            bool status = value.Equals("complete", StringComparison.InvariantCultureIgnoreCase);
            solution.SetProperty(GraphProperties.Project.SizerStatus.ToString(), status);
        }

        /// <summary>
        /// Rejects other tags with ArgumentOutOfRangeException. It sets the status first, then
        /// visits private and public children in document order and ignores any other children.
        /// </summary>
        protected override void VisitBusiness(XElement element)
        {
            if (BusinessElement.Xml.Elements.Business != element.Name.LocalName)
            {
                throw new ArgumentOutOfRangeException("element");
            }

            SetStatusProperty(element);

            foreach (XElement childElement in element.Elements())
            {
                string localName = childElement.Name.LocalName;
                switch (localName)
                {
                    case "private":
                        VisitPrivate(childElement);
                        break;
                    case "public":
                        VisitPublic(childElement);
                        break;
                }
            }
        }

        /// <summary>
        /// Z option children are gathered before the article is added, so its order number includes
        /// them. Clearing them afterwards keeps them from reaching the next component. The article
        /// goes to the _device set by the enclosing group.
        /// </summary>
        protected override void VisitComponent(XElement element)
        {
            if (ComponentElement.Xml.Elements.Component != element.Name.LocalName)
            {
                throw new ArgumentOutOfRangeException("element");
            }

            foreach (XElement childElement in element.Elements())
            {
                string localName = childElement.Name.LocalName;
                switch (localName)
                {
                    case ComponentElement.Xml.Elements.ZOption:
                        VisitZOption(childElement);
                        break;
                }
            }

            AddArticleToDevice(element);

            _zOptions = string.Empty;
        }

        /// <summary>
        /// The device is created before the children are visited, so components can attach to it.
        /// For SizerDriveSystem devices the network interfaces are added after all components,
        /// because the article that receives them is chosen among the device's articles.
        /// </summary>
        protected override void VisitComponentGroup(XElement element)
        {
            if (ComponentGroupElement.Xml.Elements.ComponentGroup != element.Name.LocalName)
            {
                throw new ArgumentOutOfRangeException("element");
            }

            _device = CreateDevice(element);
            foreach (XElement childElement in element.Elements())
            {
                string localName = childElement.Name.LocalName;
                switch (localName)
                {
                    case ComponentElement.Xml.Elements.Component:
                        VisitComponent(childElement);
                        break;
                }
            }

            if (_device.DeviceTypeId == "SizerDriveSystem")
            {
                var cpuArticle = GetArticleForNetworkInterfaces();
                if (cpuArticle != null)
                {
                    AddNetworkInterfaces(cpuArticle);
                }
            }
        }

        /// <summary>
        /// Appends the value attribute and a "+" separator: values "A" then "B" give "A+B+", and
        /// AddArticleToDevice trims the final "+".
        /// </summary>
        private void VisitZOption(XElement childElement)
        {
            _zOptions = _zOptions + childElement.Attribute(ComponentElement.Xml.Attributes.Value).Value + "+";
        }
    }
}
