/*
 * Writes a solution graph as an XML document by walking it with the base graph visitor. Serialize
 * builds a siemensIndustryConfiguration root holding a business element, pushes business onto the
 * _xElements stack and calls Visit. Each Visit override checks that the stack top is an element
 * its node may nest in, adds its own element there, pushes it while the base class visits the
 * children, then pops it. List wrappers such as articles or devices are attached only when
 * something was written into them. Property lists pass through the filter handed to Serialize, and
 * configurator information is appended after the graph.
 */
namespace Cyravex.SelectionTool.Platform.File
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text;
	using System.Xml;

	using Cyravex.Business.SelectionTool.Model;
	using Cyravex.Business.SelectionTool.Model.Network;
	using Cyravex.Graph;
	using Cyravex.Logging;
	using Cyravex.Reflection;
	using Cyravex.Xml;

	using System.Xml.Linq;

	public class ExportFileXmlSerializer
		: SolutionGraphVisitor, IDisposable
	{
		/// <summary>
		/// Static, so every instance shares the filter from the latest core Serialize call;
		/// CreatePropertiesElement reads it, so it has to be set before any element is built.
		/// </summary>
		private static Func<KeyValuePair<string, object>, bool> _propertyFilter;

		private ConfiguratorInformation _configInfo;
		public ConfiguratorInformation ConfigInfo
		{
			get
			{
				// Created on first access, so callers can fill Configurator, Version and
				// Properties before serializing without a null check.
				return this._configInfo ?? (this._configInfo = new ConfiguratorInformation());
			}
		}

		/// <summary>
		/// Raised with the new writer when a Serialize overload is called with setFormatting true;
		/// if no handler is attached by then, OnWriterFormatting is attached first.
		/// </summary>
		public event Action<XmlTextWriter> WriterFormatting;

		/// <summary>
		/// Parent chain of the output tree: the top is the element that the node now being visited
		/// is written into.
		/// </summary>
		private readonly Stack<XElement> _xElements = new Stack<XElement>();
		
		public ExportFileXmlSerializer()
		{
			// Null property values are dropped by default; see CreatePropertyElement.
			this.IgnoreEmptyProperties = true;
		}

		/// <summary>
		/// Element and attribute names of the format; both the output and the nesting checks in the
		/// Visit overrides compare against these.
		/// </summary>
		public struct Xml
		{
			public struct Attributes
			{
				public const string Id = "Id";
				public const string OrderNumber = "OrderNumber";
				public const string Type = "Type";
			}

			public struct Elements
			{
				public const string Adress = "adress";
				public const string Article = "article";
				public const string Articles = "articles";
				public const string Business = "business";
				public const string Configurator = "configurator";
				public const string ConfiguratorInformation = "configuratorInformation";
				public const string ConfiguratorVersion = "configuratorVersion";
				public const string Device = "device";
				public const string Devices = "devices";
				public const string Interface = "interface";
				public const string Key = "key";
				public const string Name = "name";
				public const string Network = "network";
				public const string NetworkConnection = "networkConnection";
				public const string NetworkConnections = "networkConnections";
				public const string Networks = "networks";
				public const string Project = "project";
				public const string Projects = "projects";
				public const string Properties = "properties";
				public const string Property = "property";
				public const string SiemensIndustryConfiguration = "siemensIndustryConfiguration";
				public const string Solution = "solution";
				public const string Value = "value";
			}
		}

		protected XElement CreateConfiguratorInformationElement()
		{
			// Returns null when neither value is set; XContainer.Add ignores null, so the caller
			// then writes no configuratorInformation element at all.
			if (this.ConfigInfo.Configurator == null
				&& this.ConfigInfo.Version == null)
			{
				return null;
			}

			var configuratorInformationElement = new XElement(Xml.Elements.ConfiguratorInformation);

			if (this.ConfigInfo.Configurator != null)
			{
				configuratorInformationElement.Add(new XElement(Xml.Elements.Configurator, this.ConfigInfo.Configurator));
			}

			if (this.ConfigInfo.Version != null)
			{
				configuratorInformationElement.Add(new XElement(Xml.Elements.ConfiguratorVersion, this.ConfigInfo.Version));
			}

			// May add nothing, since CreatePropertiesElement returns null for a null or fully
			// filtered list.
			configuratorInformationElement.Add(this.CreatePropertiesElement(this.ConfigInfo.Properties));

			return configuratorInformationElement;
		}

		protected XElement CreatePropertiesElement(IEnumerable<KeyValuePair<string, object>> properties)
		{
			if(properties == null)
			{
				return null;
			}

			// The filter runs before the key checks; Where throws if the static filter is still
			// null.
			var idpFilteredProperties = properties.Where(_propertyFilter).ToList();
			// Returning null instead of an empty element lets callers pass the result straight
			// into an XElement constructor, which ignores null content.
			if(!idpFilteredProperties.Any())
			{
				return null;
			}

			var propertiesElement = new XElement(Xml.Elements.Properties);

			foreach (KeyValuePair<string, object> property in idpFilteredProperties)
			{
				// Null or empty keys are skipped. Example with IgnoreEmptyProperties true: the
				// pairs ("A", 1), ("", 2) and ("B", null) yield a single property for A. If every
				// pair that passed the filter is dropped here, an empty properties element
				// remains.
				if (!String.IsNullOrEmpty(property.Key))
				{
					propertiesElement.Add(this.CreatePropertyElement(property));
				}
			}

			return propertiesElement;
		}

		protected XElement CreatePropertyElement(KeyValuePair<string, object> property)
		{
			if (property.Key == null)
			{
				return null;
			}

			// Both null results are absorbed by XContainer.Add, so such a pair leaves no property
			// element.
			if (this.IgnoreEmptyProperties && property.Value == null)
			{
				return null;
			}

			return new XElement(Xml.Elements.Property,
				new XElement(Xml.Elements.Key, property.Key),
				new XElement(Xml.Elements.Value, property.Value));
		}

		#region IDisposable

		/// <summary>
		/// Removes only OnWriterFormatting from the event, so other handlers stay attached.
		/// Clearing the stack also drops the business elements that Serialize pushes and never
		/// pops.
		/// </summary>
		public void Dispose()
		{
			if (this.WriterFormatting != null)
			{
				this.WriterFormatting -= this.OnWriterFormatting;
			}

			this._xElements.Clear();
		}

		#endregion IDisposable

		public bool IgnoreEmptyProperties
		{
			get;
			set;
		}

		protected void OnWriterFormatting(
			XmlTextWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// Indented output with four spaces per nesting level.
			writer.Formatting = Formatting.Indented;
			writer.Indentation = 4;
			writer.IndentChar = ' ';
		}

		public void Serialize(
			ISolutionGraph graph,
			string file,
			Func<KeyValuePair<string, object>, bool> propertyFilter)
		{
			if (graph == null)
			{
				throw new ArgumentNullException("graph");
			}

			if (String.IsNullOrEmpty(file))
			{
				throw new ArgumentNullException("file");
			}

			// This overload always writes without formatting.
			this.Serialize(graph, file, false, propertyFilter);
		}

		public void Serialize(
			ISolutionGraph graph,
			string file,
			bool setFormatting,
			Func<KeyValuePair<string, object>, bool> propertyFilter)
		{
			if (graph == null)
			{
				throw new ArgumentNullException("graph");
			}

			if (String.IsNullOrEmpty(file))
			{
				throw new ArgumentNullException("file");
			}

			// The file is created or overwritten; the finally block closes the writer and its file
			// even when serialization throws.
			XmlTextWriter writer = new XmlTextWriter(file, Encoding.UTF8);
			try
			{
			if (setFormatting)
			{
				// The default indentation is attached only when no handler exists, so a caller's
				// own handler replaces it rather than running next to it.
				if (this.WriterFormatting == null)
				{
					this.WriterFormatting += this.OnWriterFormatting;
				}

				this.WriterFormatting.Invoke(writer);
			}

			this.Serialize(graph, writer, propertyFilter);

			writer.Flush();
			}
			finally
			{
				writer.Close();
			}
		}

		public void Serialize(
			ISolutionGraph graph,
			Stream stream,
			Func<KeyValuePair<string, object>, bool> propertyFilter)
		{
			this.Serialize(graph, stream, false, propertyFilter);
		}

		public void Serialize(
			ISolutionGraph graph,
			Stream stream,
			bool setFormatting,
			Func<KeyValuePair<string, object>, bool> propertyFilter)
		{
			if (graph == null)
			{
				throw new ArgumentNullException("graph");
			}

			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			// The writer is flushed but never closed here, so the caller's stream is not closed by
			// this method.
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);

			if (setFormatting)
			{
				if (this.WriterFormatting == null)
				{
					this.WriterFormatting += this.OnWriterFormatting;
				}

				this.WriterFormatting.Invoke(writer);
			}

			this.Serialize(graph, writer, propertyFilter);

			writer.Flush();
		}

		public void Serialize(
			ISolutionGraph graph,
			XmlWriter writer,
			Func<KeyValuePair<string, object>, bool> propertyFilter)
		{
			if (graph == null)
			{
				throw new ArgumentNullException("graph");
			}

			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// The filter is only checked here, and every other overload ends up in this method.
			if(propertyFilter == null)
			{
				throw new ArgumentNullException("propertyFilter");
			}
			_propertyFilter = propertyFilter;

			XElement businessElement = new XElement(Xml.Elements.Business);

			XElement siemensIndustryConfigurationElement = new XElement(
				Xml.Elements.SiemensIndustryConfiguration, businessElement);

			// Business is the starting parent; VisitSolution requires it on top of the stack.
			this._xElements.Push(businessElement);

			XDocument document = new XDocument(
					new XDeclaration("1.0", "utf-8", "yes"),
					siemensIndustryConfigurationElement);

			// The whole tree is built in memory during Visit and written in one step by Save.
			this.Visit(graph);

			// Added after Visit, so configuratorInformation follows business inside the root
			// element.
			siemensIndustryConfigurationElement.Add(this.CreateConfiguratorInformationElement());

			document.Save(writer);
		}

		protected override void VisitArticle(Article article)
		{
			XElement parent = this._xElements.Peek();
			// Articles must sit inside an articles list; any other stack top means the visit order
			// does not match the format, and serialization stops with an exception.
			if (Xml.Elements.Articles != parent.Name.LocalName)
			{
				throw new ImportFileXmlDeserializerException("missing element articles");
			}

			// The Mlfb becomes the OrderNumber attribute, which the import side requires, so it
			// cannot be empty.
			if (String.IsNullOrEmpty(article.Mlfb))
			{
				throw new ExportFileXmlSerializerException("article without mlfb");
			}

			var articleIndetifiers = new XAttribute(Xml.Attributes.OrderNumber, article.Mlfb);

			var activeProperties = article.GetProperties(true, BindingFlags.Instance | BindingFlags.Public).ToList();
			
			var articleElement = new XElement(
					Xml.Elements.Article,
					articleIndetifiers,
					this.CreatePropertiesElement(activeProperties));

			parent.Add(articleElement);

			// Pushed so that nested article lists and network connections visited by the base
			// class land inside this article.
			this._xElements.Push(articleElement);

			base.VisitArticle(article);

			this._xElements.Pop();
		}

		protected override void VisitArticles(IEnumerable<Article> articles)
		{
			XElement parent = this._xElements.Peek();
			// An articles list may belong to a device, to another article, or directly to the
			// solution.
			if ((Xml.Elements.Device != parent.Name.LocalName)
				&& (Xml.Elements.Article != parent.Name.LocalName)
				&& (Xml.Elements.Solution != parent.Name.LocalName))
			{
				throw new ImportFileXmlDeserializerException("missing element device, article, or solution");
			}

			XElement articlesElement = new XElement(Xml.Elements.Articles);

			this._xElements.Push(articlesElement);

			base.VisitArticles(articles);

			// IsEmpty stays true while nothing was added, so a collection that produced no article
			// leaves no articles element behind.
			if (!articlesElement.IsEmpty)
			{
				parent.Add(articlesElement);
			}

			this._xElements.Pop();
		}

		protected override void VisitDevice(Device device)
		{
			XElement parent = this._xElements.Peek();
			if (Xml.Elements.Devices != parent.Name.LocalName)
			{
				throw new ImportFileXmlDeserializerException("missing element devices");
			}

			// The check is on Type, while the Type attribute written below carries DeviceTypeId.
			if (String.IsNullOrEmpty(device.Type))
			{
				throw new ExportFileXmlSerializerException("device has no type");
			}

			XAttribute deviceTypeIdentifier = new XAttribute(Xml.Attributes.Type, device.DeviceTypeId);

			var deviceElement = new XElement(
				Xml.Elements.Device,
				deviceTypeIdentifier,
				this.CreatePropertiesElement(device.GetProperties(true, BindingFlags.Instance | BindingFlags.Public)));

			parent.Add(deviceElement);

			this._xElements.Push(deviceElement);

			base.VisitDevice(device);

			this._xElements.Pop();
		}

		protected override void VisitDevices(IEnumerable<Device> devices)
		{
			XElement parent = this._xElements.Peek();
			// A devices list may belong to a project or directly to the solution.
			if ((Xml.Elements.Project != parent.Name.LocalName)
				&& Xml.Elements.Solution != parent.Name.LocalName)
			{
				throw new ImportFileXmlDeserializerException("missing parent element of device");
			}

			XElement devicesElement = new XElement(Xml.Elements.Devices);

			this._xElements.Push(devicesElement);

			base.VisitDevices(devices);

			if (!devicesElement.IsEmpty)
			{
				parent.Add(devicesElement);
			}

			this._xElements.Pop();
		}

		protected override void VisitNetwork(Network network)
		{
			if (null == network)
			{
				throw new ArgumentNullException("network");
			}

			if (String.IsNullOrEmpty(network.Name))
			{
				throw new ExportFileXmlSerializerException("network without name");
			}

			XElement parent = this._xElements.Peek();
			if (Xml.Elements.Networks != parent.Name.LocalName)
			{
				throw new ImportFileXmlDeserializerException("missing element networks");
			}

			// The network's name doubles as its Id attribute, so it must not be empty.
			XAttribute networkIdentifier = new XAttribute(Xml.Attributes.Id, network.Name);

			var networkElement = new XElement(
					Xml.Elements.Network,
					networkIdentifier,
					this.CreatePropertiesElement(network.Properties));

			parent.Add(networkElement);

			this._xElements.Push(networkElement);

			base.VisitNetwork(network);

			this._xElements.Pop();
		}

		protected override void VisitNetworkInterface(NetworkInterface networkInterface)
		{
			XElement parent = this._xElements.Peek();
			if (Xml.Elements.NetworkConnections != parent.Name.LocalName)
			{
				throw new ImportFileXmlDeserializerException("missing element networkConnections");
			}

			// Looks up, in the graph being walked, the network this interface belongs to.
			var networkElementName = NetworkHelper.GetNetwork(this.Graph, networkInterface);

			// An interface without a named network, an address or a name is skipped silently; if
			// every interface is skipped, VisitNetworkInterfaces drops the empty
			// networkConnections element.
			if (string.IsNullOrEmpty(networkElementName?.Name))
			{
				return;
			}

			if (string.IsNullOrEmpty(networkInterface.Address))
			{
				return;
			}

			if (string.IsNullOrEmpty(networkInterface.Name))
			{
				return;
			}

			// Child order is network, adress, name, with adress spelled as in the Xml constants.
			XElement networkInterfaceElement = new XElement(
				Xml.Elements.NetworkConnection,
				new XElement(Xml.Elements.Network, networkElementName.Name),
				new XElement(Xml.Elements.Adress, networkInterface.Address),
				new XElement(Xml.Elements.Name, networkInterface.Name));

			parent.Add(networkInterfaceElement);

			this._xElements.Push(networkInterfaceElement);

			base.VisitNetworkInterface(networkInterface);

			this._xElements.Pop();
		}

		protected override void VisitNetworkInterfaces(IEnumerable<NetworkInterface> networkInterfaces)
		{
			XElement parent = this._xElements.Peek();
			// Network connections are only written under an article.
			if (Xml.Elements.Article != parent.Name.LocalName)
			{
				throw new ImportFileXmlDeserializerException("missing element article");
			}

			XElement networkInterfacesElement = new XElement(Xml.Elements.NetworkConnections);

			this._xElements.Push(networkInterfacesElement);

			base.VisitNetworkInterfaces(networkInterfaces);

			if (!networkInterfacesElement.IsEmpty)
			{
				parent.Add(networkInterfacesElement);
			}

			this._xElements.Pop();
		}

		protected override void VisitNetworks(
			IEnumerable<Network> networks)
		{
			XElement parent = this._xElements.Peek();
			// The networks list only sits directly under the solution.
			if (Xml.Elements.Solution != parent.Name.LocalName)
			{
				throw new ImportFileXmlDeserializerException("missing element solution");
			}

			XElement networksElement = new XElement(Xml.Elements.Networks);

			this._xElements.Push(networksElement);

			base.VisitNetworks(networks);

			if (!networksElement.IsEmpty)
			{
				parent.Add(networksElement);
			}

			this._xElements.Pop();
		}

		protected override void VisitProject(Project project)
		{
			XElement parent = this._xElements.Peek();
			if (Xml.Elements.Projects != parent.Name.LocalName)
			{
				throw new ImportFileXmlDeserializerException("missing element projects");
			}

			XElement projectElement = new XElement(Xml.Elements.Project, this.CreatePropertiesElement(project.GetProperties(true, BindingFlags.Instance | BindingFlags.Public)));

			parent.Add(projectElement);

			this._xElements.Push(projectElement);

			base.VisitProject(project);

			this._xElements.Pop();
		}

		protected override void VisitProjects(
			IEnumerable<Project> projects)
		{
			XElement parent = this._xElements.Peek();
			// Projects can nest: a projects list sits under the solution or under another project.
			if ((Xml.Elements.Solution != parent.Name.LocalName)
				&& (Xml.Elements.Project != parent.Name.LocalName))
			{
				throw new ImportFileXmlDeserializerException("missing parent element of project");
			}

			XElement projectsElement = new XElement(Xml.Elements.Projects);

			this._xElements.Push(projectsElement);

			base.VisitProjects(projects);

			if (!projectsElement.IsEmpty)
			{
				parent.Add(projectsElement);
			}

			this._xElements.Pop();
		}

		protected override void VisitSolution(Solution solution)
		{
			// A null solution writes nothing, which leaves the business element empty.
			if (null == solution)
			{
				return;
			}

			XElement parent = this._xElements.Peek();
			// The solution must be the first element under business.
			if (Xml.Elements.Business != parent.Name.LocalName)
			{
				throw new ImportFileXmlDeserializerException("missing element siemensIndustryConfiguration");
			}

			XElement solutionElement = new XElement(Xml.Elements.Solution, this.CreatePropertiesElement(solution.GetProperties(true, BindingFlags.Instance | BindingFlags.Public)));

			parent.Add(solutionElement);

			this._xElements.Push(solutionElement);

			base.VisitSolution(solution);

			this._xElements.Pop();
		}
	}
}
