/*
 * Computes 24 V DC currents for devices in which power supplies feed 1L to all other modules, and
 * digital output modules may have their own 2L infeed. No module draws selector current over 2L,
 * so a 2L sum holds only stored loads. Per-module values fall back to a fixed small default when
 * product data gives none. The worst-case value adds the current of readers in devices linked by
 * ident connections.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Units;
using JetBrains.Annotations;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    internal class Dc24VoltCalculatorEt200Pro : Dc24VoltCalculatorBase
    {
		/// <summary>
		/// Fallback used for any module whose product data gives no positive value.
		/// </summary>
		private const double DefaultConsumptionL1AllModules = 0.003;

		public Dc24VoltCalculatorEt200Pro(IProductService productService)
			: base(productService)
		{
		}

		/// <summary>
		/// Valve terminals are refused a 2L infeed even when they are also in an inclusion group.
		/// </summary>
		[NotNull]
		protected override IEnumerable<string> InfeedExclusion
		{
			get { yield return "ValveTerminal"; }
		}

		[NotNull]
		protected override IEnumerable<string> InfeedInclusion
		{
			get
			{
				yield return "DigitalOutput";
				yield return "DigitalInputOutput";
			}
		}

		public override bool AreCurrentsDefinedByUser => false;

		public override bool SupportsDetailedCalculation
		{
			get { return true; }
		}

		public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
		{
			return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumption1L);
		}

		/// <summary>
		/// A positive base value is kept; zero or negative becomes the default, so each module
		/// supplied by 1L adds at least that amount.
		/// </summary>
		public override double GetCurrentConsumption1L(Article article)
		{
			var value = base.GetCurrentConsumption1L(article);
			if (!(value <= 0.0))
			{
				return value;
			}

			return DefaultConsumptionL1AllModules;
		}
	    
		public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
		{
			return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumptionMax1L);
		}

	    /// <summary>
	    /// When the base worst case is not positive, the value is CurrentConsumptionL1 plus any
	    /// reader current; if CurrentConsumptionL1 is not positive, the default is returned and the
	    /// reader current is dropped. Example: L1 0.01 and readers 0.05 give 0.06, and L1 0 with
	    /// readers 0.05 gives the default.
	    /// </summary>
	    public override double GetCurrentConsumptionMax1L([NotNull] Article article, [NotNull] ISolutionGraph solutionGraph)
        {
            var value = base.GetCurrentConsumptionMax1L(article, solutionGraph);

            if (!(value <= 0.0))
            {
                return value;
			}

			var reader = GetReaderConsumption(article, solutionGraph);

			var currentConsumptionL1 = GetDoubleFromProductData(article, "CurrentConsumptionL1");

			var maximumSummay = reader.IsNull
				? currentConsumptionL1
				: currentConsumptionL1 + reader.AsDouble();

			if (!(currentConsumptionL1 <= 0.0))
			{
				return maximumSummay;
			}

			return DefaultConsumptionL1AllModules;
		}

		/// <summary>
		/// Follows incoming IdentCommunication connections to their source devices and sums the
		/// CurrentConsumtion of the Reader articles directly in them; with no reader the sequence
		/// holds only a null ampere value, which the caller checks with IsNull.
		/// </summary>
		private ValueWithUnit GetReaderConsumption(Article module, ISolutionGraph solutionGraph)
		{
			return ConnectionHelper
				.GetDirectIncomingConnections(solutionGraph, module, null)
				.Where(c => c.ConnectionType == "IdentCommunication")
				.Select(c => c.Source)
				.OfType<Device>()
				.SelectMany(d => DeviceHelper.GetArticlesDirectlyInDevice<Article>(solutionGraph, d, true))
				.Where(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "Reader"))
				.Select(r => ProductService.GetArticlePropertyValue(r.Mlfb, "CurrentConsumtion"))
				.DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Ampere))
				.Sum();

		}


		/// <summary>
		/// Power supplies feed 1L rather than draw it, so every other module counts toward a 1L
		/// sum.
		/// </summary>
		public override bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
		{
			return !IsSupplyFor1L(solutionGraph, article);
		}

		public override bool IsSuppliedBy2L(ISolutionGraph solutionGraph, Article article)
		{
			return false;
		}

		public override bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
		{
			return ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply");
		}

		public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
		{
            return IsCpu(article) || IsIm(article);
		}
    }
}
