/*
 * Accessory calculator that proposes front connector MLFBs for a module, based on the accessory
 * selections already made. PreSetAccessories returns null for an empty mlfb. It returns an empty
 * list when there are no selections or when the module's groups include neither a signal module
 * group nor "TechnologyModule". Otherwise it scans FrontConnectorAccessoryTypes in order and
 * returns the first selection that holds a front connector. Failing that, it returns the first
 * article of the first preset-type selection, but only when that article belongs to
 * "FrontConnectorScrewContacts" or "FrontConnectorPushIn". All group membership checks go through
 * IGroupService.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.Calculator
{
	internal class S71500Et200Mp : IAccessoryCalculator
	{
		private readonly IGroupService _groupService;

		public S71500Et200Mp(IGroupService groupService)
		{
			_groupService = groupService;
		}

		/// <summary>
		/// The order of these keys matters, because GetPreSelectedFrontConnector returns the
		/// selection of the first key that matches.
		/// </summary>
		static IEnumerable<string> FrontConnectorAccessoryTypes
		{
			get
			{
				yield return "ET200_MP_S7_1500_FrontConnector";
				yield return "ET200_MP_S7_1500_FrontConnector_TopConnect_Input_20_50Pol";
				yield return "ET200_MP_S7_1500_FrontConnector_TopConnect_InputNoLed_20";
				yield return "ET200_MP_S7_1500_FrontConnector_TopConnect_Input_40_50Pol";
				yield return "ET200_MP_S7_1500_FrontConnector_TopConnect_Output";
				yield return "ET200_MP_S7_1500_FrontConnector_TopConnect_Output_20_50Pol";
				yield return "ET200_MP_S7_1500_FrontConnector_TopConnect_Output_40_50Pol";
				yield return "ET200_MP_S7_1500_FrontConnector_TopConnect_Analog_20_50Pol";
				yield return "ET200_MP_S7_1500_FrontConnector_TopConnect_Analog_40_50Pol";
				yield return "ET200_MP_S7_1500_FrontConnector_TopConnect_Analog_40_50Pol_8Channel";
			}
		}

		/// <summary>
		/// A new list is built from AccessoryGroupTypes every time this property is read.
		/// </summary>
		public IEnumerable<string> PreSetAccessoryTypes => AccessoryGroupTypes.Et200MpS71500FrontConnectors.ToList();

		private IDictionary<string, IEnumerable<string>> FilterAccessoriesSlections(IDictionary<string, IEnumerable<string>> accessoriesSelections)
		{
			// Only selections whose key is one of the preset accessory types are kept.
			return accessoriesSelections.Where(selection => PreSetAccessoryTypes.Contains(selection.Key)).ToDictionary(selection => selection.Key, selection => selection.Value);
		}

		private IEnumerable<string> GetPreSelectedFrontConnector(IDictionary<string, IEnumerable<string>> accessoriesSelections)
		{
			foreach (string fcAccessoryType in FrontConnectorAccessoryTypes)
			{
				if (accessoriesSelections.ContainsKey(fcAccessoryType))
				{
					var preSelectedFrontConnectors = accessoriesSelections[fcAccessoryType].ToList();

					// As soon as one entry belongs to group "FrontConnector", the whole selection
					// is returned, including entries that are not in that group.
					if (preSelectedFrontConnectors.Any() && preSelectedFrontConnectors.Any(IsFrontConnector))
					{
						return preSelectedFrontConnectors;
					}
				}
			}

			return Enumerable.Empty<string>();
		}

		private bool IsFrontConnector(string mlfb)
		{
			return _groupService.IsMemberOfGroup(mlfb, "FrontConnector");
		}

		public IEnumerable<string> PreSetAccessories(IDictionary<string, IEnumerable<string>> accessoriesSelections, string mlfb)
		{
			// An empty mlfb gives null, while every other case with no result gives an empty list.
			if (string.IsNullOrEmpty(mlfb))
			{
				return null;
			}

			if (!accessoriesSelections.Any())
			{
				return new List<string>();
			}

			var moduleGroupsOfMlfb = _groupService.GetGroupNames(mlfb);
			// The module must belong to at least one signal module group or to "TechnologyModule"
			// to get any proposal.
			if (!moduleGroupsOfMlfb.Any(articleGroup => 
				ArticleProperties.Values.ArticleGroup.SignalModules.Contains(articleGroup)
				|| articleGroup == "TechnologyModule"))
			{
				return new List<string>();
			}

			var preSelectedFrontConnectors = GetPreSelectedFrontConnector(accessoriesSelections);

			var set = preSelectedFrontConnectors.ToList();
			if (set.Any())
			{
				return set;
			}
			var etAccessoriesSelections = FilterAccessoriesSlections(accessoriesSelections);
			if (!etAccessoriesSelections.Any())
			{
				return new List<string>();
			}

			// Only the first filtered selection is considered, and within it only its first MLFB.
			var accessoryType = etAccessoriesSelections.First();

			var accessoryMlfb = accessoryType.Value.FirstOrDefault();
			if (string.IsNullOrEmpty(accessoryMlfb))
			{
				return new List<string>();
			}

			// Screw contact and push-in front connectors are both returned as a single-item list;
			// any other article gives an empty list.
			if (_groupService.IsMemberOfGroup(accessoryMlfb, "FrontConnectorScrewContacts"))
			{
				return new List<string> { accessoryMlfb };
			}

			if (_groupService.IsMemberOfGroup(accessoryMlfb, "FrontConnectorPushIn"))
			{
				return new List<string> { accessoryMlfb };
			}

			return new List<string>();
		}
	}
}
