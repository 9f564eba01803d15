/*
 * Computes 24 V DC currents for devices whose modules are fed only over 2L. The first module of
 * each rack is the mandatory infeed, and a 2L interface sums each module from its own up to the
 * next module with an infeed of its own; 1L interfaces always give 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using JetBrains.Annotations;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    internal class Dc24VoltCalculatorEt200Al : Dc24VoltCalculatorBase
    {
		public Dc24VoltCalculatorEt200Al(IProductService productService)
			: base(productService)
		{
		}

		public override bool AreCurrentsDefinedByUser => false;

		/// <summary>
		/// Interface modules and electronic modules may take a 2L infeed; with no exclusion list,
		/// membership in either group is enough.
		/// </summary>
		protected override IEnumerable<string> InfeedInclusion
		{
			get
			{
				yield return "Interfacemodule";
				yield return "ElectronicModule";
			}
		}

		public override bool SupportsDetailedCalculation
		{
			get { return true; }
		}

		/// <summary>
		/// The first plugged module of each rack is a mandatory infeed, and racks without modules
		/// are skipped; because the optional list subtracts this one, it holds the other
		/// infeed-capable modules.
		/// </summary>
		public override IEnumerable<Article> GetArticlesWithMandatorySeparateInfeed(ISolutionGraph solutionGraph, Device device)
		{
			return DeviceHelper
					.GetRacks(solutionGraph, device, false)
					.Select(r => RackHelper.GetPluggedModules(solutionGraph, r).FirstOrDefault())
					.Where(m => null != m);
		}

		public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
		{
			return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumption1L);
		}

		/// <summary>
		/// Each module in the segment adds both its stored 2L load and its selector value, with no
		/// supplied-by test. Example: modules at 0.1 and 0.2 with a stored load of 0.3 on the
		/// second give 0.6.
		/// </summary>
		protected override double GetCurrentConsumptionInRack(ISolutionGraph solutionGraph, NetworkInterface networkInterface, Func<Article, double> consumption1LSelector)
		{
			if (!IsNetworkInterface2L(networkInterface))
			{
				return 0.0;
			}

			var module = NetworkHelper.GetArticleForNetworkInterface(solutionGraph, networkInterface);

			var current =
				GetSegmentOfPluggedModules(solutionGraph, module, m => !HasInfeed2L(m))
					.Sum(m => GetLoadCurrent2L(solutionGraph, m) + consumption1LSelector(m));
			
			return current;
		}

		public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
		{
			// GetCurrentConsumptionMax1L takes the graph, so this call binds to the base overload,
			// not the override above; because IsSuppliedBy1L is false and IsSuppliedBy2L is true,
			// that overload sums the same modules.
			return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumptionMax1L);
		}

		public override bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
		{
			return false;
		}

		public override bool IsSuppliedBy2L(ISolutionGraph solutionGraph, Article article)
		{
			return true;
		}

		public override bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
		{
			return false;
		}

		public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
		{
			return false;
		}
	}
}
