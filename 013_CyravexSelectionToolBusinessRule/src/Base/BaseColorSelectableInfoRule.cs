using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Base {
	/// <summary>
	///   Liefert <c>true</c> wenn farbig hinterleuchtete Module in einem der Racks selected sind,
	/// Ansonsten <c>false</c>.
	/// </summary>
	public abstract class BaseColorSelectableInfoRule : PureBaseDeviceRule, IAcknowledgebalRule {
		

		/// <summary>
		/// Info rule, acknowledgeable, reported when a colour-selectable module is plugged into a
		/// rack.
		/// </summary>
		protected BaseColorSelectableInfoRule() {
			RuleType = "Info";
		}

		#region Implementation of RuleBase

		/// <summary>
		///   Diese Methode ist ausschlaggebend ob diese Regel in einem SolutionGraph angewendet wird.
		/// </summary>
		/// <param name="deviceGraph">SolutionGraph eines Geraetes</param>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		/// <summary>
		///   <para>Löst diese Regel aus.</para>
		/// </summary>
		public override void Then() {
			var solutionGraphs = GetWhenResultObjects<ISolutionGraph>();
			foreach (var solutionGraph in solutionGraphs) {
				
				var device = GetDevice(solutionGraph);

				// Every article plugged into any rack of the device is checked; one member of the
				// "ColorSelectable" group is enough.
				var hasColorSelectableModule = SolutionGraph.GetArticlesPluggedInRacks(device).ToList()
					.Any(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "ColorSelectable"));

                if (!hasColorSelectableModule)
                    continue;

                // At most one violation per device, however many such modules it has.
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
			}
		}

		#endregion
	}
}
