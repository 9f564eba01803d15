/*
 * Rebuilds a solution graph from the XML format, walking the element tree with the base visitor.
 * Deserialize stores the target graph and clears a stack of Identifiables; each Visit override
 * creates a model object through SolutionFactory, links it to the object on top of the stack
 * through the helper classes, pushes it while the base class visits the child elements, then pops
 * it. Property elements are applied to whichever object is on top of the stack at that moment.
 */
namespace Cyravex.SelectionTool.Platform.File
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	using Cyravex.Business.SelectionTool.Helper;
	using Cyravex.Business.SelectionTool.Model;
	using Cyravex.Business.SelectionTool.Services;
	using Cyravex.Graph;
	using Cyravex.Xml;

	public class ImportFileXmlDeserializer
		: SiemensIndustryConfigurationVisitor, IDisposable
	{
		private ISolutionGraph _graph;
		/// <summary>
		/// Owner chain of the objects being built; the top receives the next property, device,
		/// project or article.
		/// </summary>
		private readonly Stack<Identifiable> _identifiables = new Stack<Identifiable>();
		private readonly IProductService _productService;

		#region ctor

		public ImportFileXmlDeserializer(IProductService productService)
		{
			this._productService = productService;
		}

		#endregion ctor

		private void AddArticle(Identifiable parent, Article article)
		{
			// Under a module only accessories may be added, and they are attached as accessories
			// of that module.
			if (parent is Module)
			{
				var accessory = article as Accessory;
				if (null == accessory)
				{
					throw new ImportFileXmlDeserializerException("article is not an accessory");
				}

				ArticleHelper.AddAccessory(this._graph, (Module)parent, accessory);
			}
			else
			{
				// Any other parent falls back to the nearest Device on the stack, since a Stack
				// enumerates from its top; First throws when no device encloses the article.
				var device = (parent as Device) ?? this._identifiables.OfType<Device>().First();
				DeviceHelper.AddArticle(this._graph, device, article);

				// Only modules and accessories get their network interfaces and ports from the
				// product service.
				if (article is Module || article is Accessory)
				{
					article.SetNetworkInterfacesAndPortsToArticle(this._graph, this._productService);
				} 
			}
		}

		private Article CreateArticle(
			string type,
			string orderNumber)
		{
			// Unknown type names return null, and VisitArticle turns that into an exception.
			switch (type)
			{
				case "Accessory":
				{
					return SolutionFactory.CreateAccessory(orderNumber);
				}
				case "Module":
				{
					return SolutionFactory.CreateModule(orderNumber);
				}
				case "Rack":
				{
					return SolutionFactory.CreateRack(orderNumber);
				}
				case "OrderDelta":
				{
					return SolutionFactory.CreateOrderDelta(orderNumber);
				}
				default:
				{
					return null;
				}
			}
		}

		#region IDisposable

		public void Dispose()
		{
		}

		#endregion IDisposable

		public void Deserialize(ISolutionGraph graph, XElement rootElement)
		{
			if (graph == null)
			{
				throw new ArgumentNullException("graph");
			}

			if (rootElement == null)
			{
				throw new ArgumentNullException("rootElement");
			}

			this._graph = graph;
			this._identifiables.Clear();

			this.Visit(rootElement);
		}

		protected override void VisitArticle(XElement element)
		{
			string orderNumber = element.GetAttributeValue("OrderNumber");
			if (String.IsNullOrEmpty(orderNumber))
			{
				throw new ImportFileXmlDeserializerException("attribute OrderNumber of device not defined");
			}

			// A Type property on the element wins; otherwise the type is looked up by order number
			// and converted with ArticleHelper before being passed to CreateArticle.
			string type = element.GetChildPropertyValue("Type");
			if (String.IsNullOrEmpty(type))
			{
				type = this._productService.GetArticleType(orderNumber);
				if (String.IsNullOrEmpty(type))
				{
					throw new ImportFileXmlDeserializerException("no article type available");
				}

				type = ArticleHelper.GetTypeFromArticleType(type);
			}

			Article article = this.CreateArticle(type, orderNumber);
			if (null == article)
			{
				throw new ImportFileXmlDeserializerException(String.Format("invalid article type {0}", type));
			}

			// the old config files do not have the IsOrder one, so third party tools would fail by simply not setting it to true.
			if(element.Elements("property").All(property => property.Name != "IsOrder"))
			{
				article.IsOrder = true;
			}

			Identifiable parent = this._identifiables.Peek();
			this.AddArticle(parent, article);

			this._identifiables.Push(article);

			base.VisitArticle(element);

			this._identifiables.Pop();
		}

		protected override void VisitDevice(XElement element)
		{
			// The stack top must be a Project, otherwise this cast throws.
			var project = (Project)this._identifiables.Peek();
			List<Device> directDevices = ProjectHelper.GetDirectDevices(this._graph, project, false).ToList();

			string type = element.GetAttributeValue("Type");
			if (String.IsNullOrEmpty(type))
			{
				throw new ImportFileXmlDeserializerException("attribute Type of device not defined");
			}

			// Devices are numbered from the count of direct devices already in the project: with
			// two present, the new one is named "Imported Device 3".
			var device = SolutionFactory.CreateDevice("Imported Device " + (directDevices.Count + 1), type);
			ProjectHelper.AddDevice(this._graph, project, device);

			this._identifiables.Push(device);

			base.VisitDevice(element);

			this._identifiables.Pop();
		}

		protected override void VisitNetworkConnection(XElement element)
		{
			// Connections are not imported; their properties are skipped so they do not land on
			// the enclosing article at the stack top.
			this.CheckElement(element, "networkConnection");
		}

		protected override void VisitProject(XElement element)
		{
			// The stack top must be castable to Project, otherwise this cast throws.
			var parentProject = (Project)this._identifiables.Peek();
			List<Project> existingProjects = SolutionHelper.GetProjects(this._graph, parentProject).ToList();

			// Numbered from the count of projects already under the parent: with one present, the
			// new one is "Imported Project 2".
			var project = SolutionFactory.CreateProject("Imported Project " + (existingProjects.Count + 1));
			SolutionHelper.AddProject(this._graph, parentProject, project);

			this._identifiables.Push(project);

			base.VisitProject(element);

			this._identifiables.Pop();
			// The timestamp is set only after all children were imported.
			project.LastWriteTime = DateTime.Now;
		}

		protected override void VisitProperty(XElement element)
		{
			// The base call runs first; the key and value are then set on the object on top of the
			// stack.
			base.VisitProperty(element);

			Identifiable parent = this._identifiables.Peek();

			var keyValue = element.GetPropertyKeyValue();
			parent.SetProperty(keyValue.Key, keyValue.Value, true);
		}

		protected override void VisitSolution(XElement element)
		{
			// Each import adds a new solution to the graph rather than reusing one already there.
			var solution = SolutionFactory.CreateSolution("importedSolution");
			this._graph.Add(solution);

			this._identifiables.Push(solution);

			base.VisitSolution(element);

			this._identifiables.Pop();
			solution.LastWriteTime = DateTime.Now;
		}
	}
}
