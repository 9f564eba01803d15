/*
 * Abstract base for converters that turn an automation project device into a Project, holding the
 * solution graph, the product and accessory type services and the automation project for
 * subclasses. At construction it walks the project tree once and caches the internal links it
 * finds: first the project's own links, then, for each top-level element, that element's links
 * followed by those of its descendants, depth first. Subclasses implement ConvertDevice and read
 * the cached links from AutomationProjectInternalLinks.
 */
using System.Collections.Generic;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import
{
    internal abstract class ImportConverterBase : IImportConverter
    {
        protected ImportConverterBase(
            ISolutionGraph localSolutionGraph,
            IProductService productService,
            IAccessoryTypeService accessoryTypeService,
            IAutomationProject automationProject)
        {
            LocalSolutionGraph = localSolutionGraph;
            ProductService = productService;
            AccessoryTypeService = accessoryTypeService;
            AutomationProject = automationProject;

            // Must stay after the AutomationProject assignment, since the walk reads it. The
            // result is a list built once here, so links added to the project later are not
            // included.
            SetAutomationProjectInteralLinks();
        }

        protected IAccessoryTypeService AccessoryTypeService { get; }
        protected IAutomationProject AutomationProject { get; }
        protected IEnumerable<IInternalLink> AutomationProjectInternalLinks { get; private set; }
        protected ISolutionGraph LocalSolutionGraph { get; }
        protected IProductService ProductService { get; }

        /// <summary>
        /// Lazy pre-order walk: a node with link L1 whose child has link L2 yields L1, then L2.
        /// </summary>
        private static IEnumerable<IInternalLink> GetInternalLinksRecursive(IModelBase deviceItem)
        {
            var links = deviceItem.InternalLinks;
            var elements = deviceItem.Elements;

            foreach (var link in links)
            {
                yield return link;
            }

            foreach (var element in elements)
            {
                var linksFromElement = GetInternalLinksRecursive(element);
                foreach (var link in linksFromElement)
                {
                    yield return link;
                }
            }
        }

        public abstract void ConvertDevice(IDevice automationDevice, Project tstProject);

        private void SetAutomationProjectInteralLinks()
        {
            // Seeds the list with the root's own links, because GetInternalLinksRecursive is only
            // called for its children.
            var internalLinks = new List<IInternalLink>(AutomationProject.InternalLinks);
            foreach (var element in AutomationProject.Elements)
            {
                var linksFromElement = GetInternalLinksRecursive(element);

                internalLinks.AddRange(linksFromElement);
            }

            AutomationProjectInternalLinks = internalLinks;
        }
    }
}
