/*
 * Adds the basic article to each CompactRtu device. Then reads the device type's "BasicMlfb"
 * property. When the device has no article with that order number, it creates one through
 * SolutionProductHelper, copies the order flag, attaches it, gives it its network interfaces and
 * ports, and replaces the device subgraph. Unlike BaseCreateArticleAutoRule, every device graph is
 * queued, and duplicates are avoided by matching the Mlfb.
 */
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Units;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.SelectionTool.Business.Rules.Networks;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.CompactRtu.Auto {
	public class CreateArticleAutoRule : BaseDeviceAutoRule {

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		#region Implementation of RsThenPart

		public override void Then() {
			var solutionGraphs = GetWhenResultObjects<ISolutionGraph>();
			foreach (var solutionGraph in solutionGraphs) {
				var device = GetDevice(solutionGraph);
				var deviceMlfb = ProductService.GetArticlePropertyValue(device.DeviceTypeId, "BasicMlfb");
				// Matching by Mlfb makes repeated runs harmless: a second run finds the article
				// and adds nothing, while other articles on the device do not block it.
				if( !deviceMlfb.IsNull && 
					!DeviceHelper.GetArticles<Article>(solutionGraph, device).Any(a => a.Mlfb == deviceMlfb
						.AsString())) {
					var article = SolutionProductHelper.CreateArticle(deviceMlfb.AsString(), ProductService, device.DeviceTypeId);
					article.IsOrder = device.IsOrder;
					DeviceHelper.AddArticle(SolutionGraph, device, article);
					SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph, ProductService);
					RuleHelper.ReplaceDeviceSubGraph(solutionGraph, device, this, this.SolutionGraph, this.FactLocator);
				}
			}

			// MarkAsDone runs after the loop even when nothing was added.
			this.MarkAsDone<CreateArticleAutoRule>();
		}

		#endregion Implementation of RsThenPart

		#region Implementation of RuleBase

		public override bool When() {
			if (!base.When()) {
				return(false);
			}

			return IterateDevices(d=>("CompactRtu" == d.DeviceTypeId));
		}

		#endregion Implementation of RuleBase
	}
}
