/*
 * Bundles what the configuration-option view models share. The text provider, solution graph,
 * change tracking, product service and editable flag are fixed at construction, while option type,
 * current device and selected article can be set later. The view models read the device and
 * article when they build lists or run commands.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Text;
using Cyravex.ComponentModel;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects
{
	public class ConfigurationOptionsMetaInfo
	{
		public ConfigurationOptionsMetaInfo(ITextProvider<string> textProvider, ISolutionGraph solutionGraph, IChangeTrackingService changeTrackingService, bool areConfigOptionsEditable, IProductService productService)
		{
			TextProvider = textProvider;
			SolutionGraph = solutionGraph;
			ChangeTrackingService = changeTrackingService;
			AreConfigOptionsEditable = areConfigOptionsEditable;
			ProductService = productService;
		}

		public bool AreConfigOptionsEditable { get; }
		public IChangeTrackingService ChangeTrackingService { get; }
		public ConfigurationOptionType ConfigurationOptionType { get; set; }
		public Device CurrentDevice { get; set; }
		public Article SelectedArticle { get; set; }
		public ISolutionGraph SolutionGraph { get; }
		public ITextProvider<string> TextProvider { get; }
		public IProductService ProductService { get; }
	}
}
