/*
 * Base for automatic rules that give a device without articles an article built from its device
 * type's "BasicMlfb" product property. OnDeviceSelected queues only such devices; Then creates the
 * article, copies the device's order flag, attaches it, clears "ConfigurationIncomplete" and
 * replaces the device subgraph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Base {
	public abstract class BaseCreateArticleAutoRule : BaseDeviceAutoRule {
		protected BaseCreateArticleAutoRule() {
			RuleType = "Auto";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
			var device = GetDevice(deviceGraph);

			if (null == device)
				return;

			var articles = deviceGraph.GetArticles<Article>(device);
			// A device that already holds any Article is not queued, so Then never adds a second
			// basic article to it.
			if (articles.Any())
				return;

			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		#region Implementation of RsThenPart

		public override void Then() {
			var solutionGraphs = GetWhenResultObjects<ISolutionGraph>();
			foreach (var solutionGraph in solutionGraphs) {
				var device = GetDevice(solutionGraph);
				var deviceMlfb = ProductService.GetArticlePropertyValue(device.DeviceTypeId, "BasicMlfb");
				if (!deviceMlfb.IsNull) {
					var article = SolutionFactory.CreateArticle(deviceMlfb.AsString());
					article.IsOrder = device.IsOrder;
					DeviceHelper.AddArticle(SolutionGraph, device, article);
					device.SetProperty("ConfigurationIncomplete", false);
					RuleHelper.ReplaceDeviceSubGraph(solutionGraph, device, this, SolutionGraph, FactLocator);
				}
			}
		}

		#endregion Implementation of RsThenPart
	}
}
