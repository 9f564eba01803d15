/*
 * Answers 24V supply questions by handing each one to a calculator picked for the device in
 * question, and adds totals and interface management on top. Per-interface values come from the
 * calculator of the device that owns the interface's article. Network and device totals add up
 * those per-interface values. CreateNetworkInterfaces adds 2L+ infeed interfaces to rack articles
 * one at a time until the supply interface's maximum current is no longer above the limit. A new
 * calculator is built on every call, so the only shared state is the product service given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Business.Calculation.Dc24Volt;
using Cyravex.SelectionTool.Business.Calculation.Switch;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation
{
	/// <summary>
	/// Provides methods for calculations according to 24V.
	/// </summary>
	internal class Dc24VoltCalculationService : IDc24VoltCalculationService
	{
		/// <summary>
		/// Display names given to interfaces of the power-supply and redundancy subtypes by
		/// GetNameForInterface.
		/// </summary>
		private const string NamePowerSupply = "PS";
		private const string NameRedundancy = "Redundancy";

		/// <summary>
		/// Passed to every calculator this class creates, and also used by GetCalculator for the
		/// switch and device-family checks.
		/// </summary>
		private readonly IProductService _productService;

		public Dc24VoltCalculationService(IProductService productService)
		{
			_productService = productService;
		}

		public bool AreCurrentsDefinedByUser(Device device)
		{
			return GetCalculator(device).AreCurrentsDefinedByUser;
		}

		public NetworkInterface CreateAndGetNetworkInterface(
			ISolutionGraph solutionGraph,
			Article article,
			string interfaceType)
		{
			// Next free slot is the highest existing PositionInArticle plus one, where an
			// interface without a position and an article with no interfaces both count as -1. So
			// the first interface gets 0, and existing positions 0 and 2 give 3.
			var maxPositionInArticle = NetworkHelper.GetNetworkInterfaces(solutionGraph, article)
				.Select(ni => ni.PositionInArticle ?? -1)
				.DefaultIfEmpty(-1)
				.Max() + 1;
			// An unknown interfaceType throws InvalidOperationException here, before anything is
			// added to the graph.
			var name = GetNameForInterface(interfaceType);
			var networkType = GetNetworkType(interfaceType);
			var networkInterface = SolutionFactory.CreateNetworkInterface(name, networkType, 0, false);
			// The subtype is stored under "Dc24VoltInterfaceType", which HasDc24VoltType and
			// GetFirstDc24VoltNetworkInterfaceOnDevice read later to tell 1L+, 2L+ and the other
			// subtypes apart.
			GraphPropertiesHelper.SetBooleanProperty(networkInterface, "CreatedByAutoRule", true);
			networkInterface.SetProperty("Dc24VoltInterfaceType", interfaceType);
			ArticleHelper.AddNetworkInterfaceAndPorts(solutionGraph, article, networkInterface, null);
			networkInterface.PositionInArticle = maxPositionInArticle;
			return networkInterface;
		}

		public void CreateNetworkInterfaces(ISolutionGraph graph, Device device, ValueWithUnit maxConsumption)
		{
			// The search starts from the first module interface tagged as 2L+. If the device has
			// none, nothing is created.
			var supplyNetworkInterface = GetFirstDc24VoltNetworkInterfaceOnDevice(
				graph,
				device,
				"Dc24Volt2L");

			if (supplyNetworkInterface == null)
			{
				return;
			}

			// Articles are tried in the reverse of the order GetArticlesPluggedInRacks returns
			// them.
			var articlesPluggedInRacks = DeviceHelper.GetArticlesPluggedInRacks(graph, device)
				.Reverse()
				.ToList();

			var createdNetworkInterfaces = true;

			// Runs while the current supply interface is above the limit and the previous pass
			// added an interface. A pass that adds nothing ends the loop, so it stops even when
			// the limit cannot be reached.
			while ((GetCurrentConsumptionMax(graph, supplyNetworkInterface).As(Unit.Ampere) > maxConsumption)
			       && createdNetworkInterfaces)
			{
				createdNetworkInterfaces = false;

				// Every new pass starts again from the first article in the reversed list, because
				// a successful step breaks out of this loop.
				foreach (var article in articlesPluggedInRacks)
				{
					var calculator = GetCalculator(graph, article);

					if (!calculator.CanHaveInfeed2L(graph, article))
					{
						continue;
					}

					// Trial step: give this article its own 2L+ interface and flag it for a
					// separate infeed, then measure the supply interface that was in use before.
					var ni = CreateAndGetNetworkInterface(
						graph,
						article,
						"Dc24Volt2L");

					article.SetProperty(
						"InfeedBySeparateDc24VoltPowerSupply",
						true);

					// If the old supply is still above the limit, the interface and flag are
					// undone and the next article is tried. Otherwise the new interface becomes
					// the supply that later passes measure.
					if (GetCurrentConsumptionMax(graph, supplyNetworkInterface).As(Unit.Ampere) > maxConsumption)
					{
						RemoveNetworkInterfaces(graph, ni.Yield());
						article.SetProperty(
							"InfeedBySeparateDc24VoltPowerSupply",
							false);
					}
					else
					{
						supplyNetworkInterface = ni;
						createdNetworkInterfaces = true;
						break;
					}
				}
			}
		}

		public IEnumerable<Article> GetArticlesWithMandatorySeparateInfeed(
			ISolutionGraph solutionGraph,
			Device device)
		{
			var calculator = GetCalculator(device);
			return calculator.GetArticlesWithMandatorySeparateInfeed(solutionGraph, device);	
		}

		public IEnumerable<Article> GetArticlesWithOptionalSeparateInfeed(ISolutionGraph solutionGraph, Device device)
		{
			var calculator = GetCalculator(device);
			return calculator.GetArticlesWithOptionalSeparateInfeed(solutionGraph, device);
		}

		private Dc24VoltCalculatorBase GetCalculator(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
		{
			var article = NetworkHelper.GetArticleForNetworkInterface(solutionGraph, networkInterface);
			return GetCalculator(solutionGraph, article);
		}

		private Dc24VoltCalculatorBase GetCalculator(ISolutionGraph solutionGraph, Article article)
		{
			return GetCalculator(solutionGraph.GetDevice(article));
		}

		/// <summary>
		/// Checks run in a fixed order: the switch test first, then the "Panel" family, then
		/// DeviceTypeId. A switch or panel therefore never reaches the type switch, and any
		/// unlisted type id falls through to the default calculator.
		/// </summary>
		private Dc24VoltCalculatorBase GetCalculator(Device device)
		{
			if (SwitchHelper.IsSwitch(_productService, device))
			{
				return new Dc24VoltCalculatorSwitch(_productService);
			}

			var productFamilyName = _productService.GetDeviceFamily(device.DeviceTypeId).Name;
			if (productFamilyName == "Panel")
			{
				return new Dc24VoltCalculatorPanel(_productService);
			}

			switch (device.DeviceTypeId)
			{
					// Consumer
				case "S7_1200":
					return new Dc24VoltCalculatorS71200(_productService);
				case "S7_1500":
				case "ET200_MP":
					return new Dc24VoltCalculatorS71500Et200Mp(_productService);
				case "ET200_SP":
					return new Dc24VoltCalculatorEt200Sp(_productService);
				case "ET200_AL":
					return new Dc24VoltCalculatorEt200Al(_productService);
				case "ET200_PRO":
					return new Dc24VoltCalculatorEt200Pro(_productService);
				case "OtherDevice":
					return new Dc24VoltCalculatorOtherDevice(_productService);
				case "IWLAN":
					return new Dc24VoltCalculatorIwlan(_productService);
				case "NetworkSecurity":
					return new Dc24VoltCalculatorNetworkSecurity(_productService);
				case "ET200_ECO":
				case "ET200_ECOPN":
					return new Dc24VoltCalculatorEt200EcoEt200EcoPn(_productService);
					// Default with and without Rack
				case "S7_400":
				case "ET200_ISP":
					return new Dc24VoltDefaultCalculatorWithRack(_productService);
				case "Im174":
				case "Y_LINK":
					return new Dc24VoltDefaultCalculatorWithoutRack(_productService);
					// Infrastructure
				case "NetworkTransitions":
					return new Dc24VoltCalculatorNetworkTransitions(_productService);
				case "OpticalLinkModules":
					return new Dc24VoltCalculatorOpticalLinkModules(_productService);
					// Special cases
				case "S7_300":
				case "ET200_M":
					return new Dc24VoltCalculatorS7300Et200M(_productService);
				case "ET200_S":
					return new Dc24VoltCalculatorEt200S(_productService);
				case "MS_M200D":
					return new Dc24VoltCalculatorMsM200D(_productService);
				default:
					return new Dc24VoltDefaultCalculator(_productService);
			}
		}

		private static IEnumerable<NetworkInterface> GetConsumerNetworkInterfaces(
			ISolutionGraph solutionGraph,
			Network network)
		{
			// Keeps only connected interfaces whose device is not a power supply, so supplies are
			// left out of network totals.
			return NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, network)
				.Where(ni => IsConsumerNetworkInterface(solutionGraph, ni));
		}

		public double GetCurrentConsumption(ISolutionGraph solutionGraph, Network network)
		{
			// Sum of each consumer interface's value; a network with no consumers gives 0.0.
			return GetConsumerNetworkInterfaces(solutionGraph, network)
				.Select(ni => GetCurrentConsumption(solutionGraph, ni))
				.DefaultIfEmpty(0.0)
				.Sum();
		}

		public double GetCurrentConsumption(ISolutionGraph solutionGraph, Device device)
		{
			// Unlike the network overload, this does not filter out power supplies. It includes
			// only interfaces whose NetworkType is "Dc24Volt", so interfaces of type
			// "Dc24VoltRedundancy" are left out.
			return GetDc24VoltNetworkInterfaces(solutionGraph, device)
				.Select(ni => GetCurrentConsumption(solutionGraph, ni))
				.DefaultIfEmpty(0.0)
				.Sum();
		}

		public double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
		{
			// The calculator is chosen from the device of the article that owns this interface,
			// not from the interface itself.
			var calculator = GetCalculator(solutionGraph, networkInterface);
			return calculator.GetCurrentConsumption(solutionGraph, networkInterface);
		}

		public double GetCurrentConsumption1L(ISolutionGraph solutionGraph, Article article)
		{
			var calculator = GetCalculator(solutionGraph, article);
			return calculator.GetCurrentConsumption1L(article);
		}

		public double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, Network network)
		{
			return GetConsumerNetworkInterfaces(solutionGraph, network)
				.Select(ni => GetCurrentConsumptionMax(solutionGraph, ni))
				.DefaultIfEmpty(0.0)
				.Sum();
		}

		public double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, Device device)
		{
			return GetDc24VoltNetworkInterfaces(solutionGraph, device)
				.Select(ni => GetCurrentConsumptionMax(solutionGraph, ni))
				.DefaultIfEmpty(0.0)
				.Sum();
		}

		public double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
		{
			var calculator = GetCalculator(solutionGraph, networkInterface);
			// Non-2L+ interfaces always use the calculator. For a 2L+ interface, the article's
			// "ModifiedL2Sum" property takes precedence when it is set.
			if (!HasDc24VoltType(networkInterface, "Dc24Volt2L"))
			{
				return calculator.GetCurrentConsumptionMax(solutionGraph, networkInterface);
			}

			var article = NetworkHelper.GetArticleForNetworkInterface(solutionGraph, networkInterface);
			var dc2LCurrent = article.GetProperty("ModifiedL2Sum");
			if (dc2LCurrent != null)
			{
				// Converted with the invariant culture, so a stored string "1.5" yields 1.5
				// whatever the user's locale.
				return Convert.ToDouble(dc2LCurrent, CultureInfo.InvariantCulture);
			}

			return calculator.GetCurrentConsumptionMax(solutionGraph, networkInterface);
		}

		public double GetCurrentConsumptionMax1L(ISolutionGraph solutionGraph, Article article)
		{
			var calculator = GetCalculator(solutionGraph, article);
			return calculator.GetCurrentConsumptionMax1L(article, solutionGraph);
		}

		private static IEnumerable<NetworkInterface> GetDc24VoltNetworkInterfaces(
			ISolutionGraph solutionGraph,
			Device device)
		{
			return NetworkHelper.GetNetworkInterfaces(solutionGraph, device)
				.Where(ni => ni.NetworkType == "Dc24Volt");
		}

		private static NetworkInterface GetFirstDc24VoltNetworkInterfaceOnDevice(
			ISolutionGraph graph,
			Device device,
			string interfaceType)
		{
			// Returns the first 2L+-style match in module order. An interface matches only if its
			// NetworkType is "Dc24Volt" and its subtype property, turned into a string, equals
			// interfaceType. Interfaces without that property are skipped.
			return graph.GetModulesPluggedInRacks(device)
				.ToList()
				.SelectMany(module => NetworkHelper.GetNetworkInterfaces(
					graph,
					module))
				.Select(ni => new
				{
					ni,
					prop = ni.GetProperty("Dc24VoltInterfaceType")
				}).Where(a => a.ni.NetworkType == "Dc24Volt" && a.prop != null && a.prop.ToString() == interfaceType)
				.Select(a => a.ni)
				.FirstOrDefault();
		}

		public double GetLoadCurrent2L(ISolutionGraph solutionGraph, Article article)
		{
			var calculator = GetCalculator(solutionGraph, article);
			return calculator.GetLoadCurrent2L(solutionGraph, article);
		}

		private string GetNameForInterface(string interfaceType)
		{
			// Only these four subtypes have names; any other string falls through to the exception
			// below.
			switch (interfaceType)
			{
				case "Dc24VoltPowerSupply":
					return NamePowerSupply;
				case "Dc24VoltRedundancy":
					return NameRedundancy;
				case "Dc24Volt1L":
					return "1L+";
				case "Dc24Volt2L":
					return "2L+";
			}

			throw new InvalidOperationException("Unknown Type of NetworkInterface.");
		}

		private string GetNetworkType(string interfaceType)
		{
			// 1L+, 2L+ and power-supply interfaces share network type "Dc24Volt", so all of them
			// count in GetDc24VoltNetworkInterfaces. Redundancy interfaces get a network type of
			// their own.
			switch (interfaceType)
			{
				case "Dc24Volt1L":
				case "Dc24Volt2L":
				case "Dc24VoltPowerSupply":
					return "Dc24Volt";
				case "Dc24VoltRedundancy":
					return "Dc24VoltRedundancy";
			}

			throw new InvalidOperationException("Unknown Type of NetworkInterface.");
		}

		private static bool HasDc24VoltType(NetworkInterface networkInterface, string type)
		{
			// A missing or non-string property becomes null through "as", which never equals a
			// non-null type.
			return networkInterface.GetProperty("Dc24VoltInterfaceType") as string == type;
		}

		private static bool IsConsumerNetworkInterface(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
		{
			// "Consumer" here simply means the interface's device is not a power supply.
			var device = solutionGraph.GetDevice(networkInterface);
			return !Dc24VoltNetworkHelper.IsPowerSupply(device);
		}

		public bool IsDataValid(Device device)
		{
			return GetCalculator(device).IsDataValid(device);
		}

		public bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
		{
			var calculator = GetCalculator(solutionGraph, article);
			return calculator.IsSuppliedBy1L(solutionGraph, article);
		}

		public bool IsSuppliedBy2L(ISolutionGraph solutionGraph, Article article)
		{
			var calculator = GetCalculator(solutionGraph, article);
			return calculator.IsSuppliedBy2L(solutionGraph, article);
		}

		public bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
		{
			var calculator = GetCalculator(solutionGraph, article);
			return calculator.IsSupplyFor1L(solutionGraph, article);
		}

		public bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
		{
			var calculator = GetCalculator(solutionGraph, article);
			return calculator.NeedsNetworkInterface1L(solutionGraph, article);
		}

		public bool NeedsNetworkInterface2L(ISolutionGraph solutionGraph, Article article)
		{
			var calculator = GetCalculator(solutionGraph, article);
			// A 2L+ interface is needed only if the calculator allows 2L infeed and the article's
			// separate-infeed flag converts to true. A missing flag counts as false.
			if (!calculator.CanHaveInfeed2L(solutionGraph, article))
			{
				return false;
			}

			var needsNetworkInterface = article
				.GetProperty("InfeedBySeparateDc24VoltPowerSupply");
			return needsNetworkInterface != null && Convert.ToBoolean(needsNetworkInterface, CultureInfo.InvariantCulture);
		}

		public void RemoveNetworkInterfaces(
			ISolutionGraph solutionGraph,
			IEnumerable<NetworkInterface> networkInterfaces)
		{
			// Each interface is disconnected and removed one after another.
			// CreateNetworkInterfaces uses this to undo a failed trial.
			foreach (var networkInterface in networkInterfaces)
			{
				NetworkHelper.DisconnectAndRemoveNetworkInterface(solutionGraph, networkInterface);
			}
		}

		public void SetLoadCurrent2L(ISolutionGraph solutionGraph, Article article, double value)
		{
			var calculator = GetCalculator(solutionGraph, article);
			calculator.SetLoadCurrent2L(article, value);
		}

		public bool SupportsDetailedCalculation(Device device)
		{
			return GetCalculator(device).SupportsDetailedCalculation;
		}
	}
}
