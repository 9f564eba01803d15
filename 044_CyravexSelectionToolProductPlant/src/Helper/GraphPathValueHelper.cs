/*
 * Turns answers read from a configurator model into graph path values, each pairing a direct node
 * path with a one-entry property set that either marks a node "Selected" as true or sets its
 * "Value" to a licence count. The two public entry points, one for STEP 7 and one for WinCC,
 * gather these pairs by calling the private helpers, and those helpers query the model through
 * StructureHelper, PanelStructureHelper and SoftwareStructureHelper. Every node id comes from
 * SoftwareConstants.IdMapping, keyed either by a fixed option name or by the value the user picked
 * in a string option.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation.Software;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Graph.GraphPathValues;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
	internal static class GraphPathValueHelper
	{
		/// <summary>
		/// The chosen string value is itself the IdMapping key, so the node it maps to gets
		/// Selected = true.
		/// </summary>
		private static void AddGraphPathValueForStringOption(IGraph model, Dictionary<string, IScalarTypeDictionary<string, object>> graphPathValues, string groupName, string optionName)
		{
			UserSelectionConfiguratorOptionalString wincCoption = SoftwareStructureHelper.GetStringOption(model, groupName, optionName);
			// Skips the option when it is hidden or has no value, so stale answers behind hidden
			// fields are not sent.
			if (wincCoption.Visible && wincCoption.HasValue)
			{
				graphPathValues.Add(CreateGraphPathValueForListOptionValue(wincCoption.Value));
			}
		}

		/// <summary>
		/// Wraps the id in a bare GraphElement with a null second argument and asks the factory for
		/// a direct node path, which becomes the key of the returned pair.
		/// </summary>
		private static KeyValuePair<string, IScalarTypeDictionary<string, object>> CreateGraphPathValue(string id, string propertyName, object propertyValue)
		{
			var graphElement = new GraphElement() {Id = id};
			var directNodeGraphPath = new GraphPathFactory<IXGraph, IXNode, IXEdge>().CreateDirectNodeGraphPath(new GraphElementInstanceId(graphElement, null));
			var properties = new ScalarTypeDictionary<string, object>
			{
				{ propertyName, propertyValue }
			};
			return new KeyValuePair<string, IScalarTypeDictionary<string, object>>(
				directNodeGraphPath,
				properties);
		}

		/// <summary>
		/// Single-choice and list answers become Selected = true on the mapped node.
		/// </summary>
		private static KeyValuePair<string, IScalarTypeDictionary<string, object>> CreateGraphPathValueForListOptionValue(string valueName)
			=> CreateGraphPathValue(SoftwareConstants.IdMapping[valueName], "Selected", true);

		/// <summary>
		/// Numeric answers become Value = count, for example Value = 3 for three licences.
		/// </summary>
		private static KeyValuePair<string, IScalarTypeDictionary<string, object>> CreateGraphPathValueForNumberOption(string valueName, int count)
			=> CreateGraphPathValue(SoftwareConstants.IdMapping[valueName], "Value", count);

		/// <summary>
		/// Builds the plain STEP 7 set and the Safety set as two separate dictionaries and joins
		/// them with Concat, so nothing is merged across the two sets.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> CreateGraphPathValuesStep7(IGraph model)
			=> GetGraphPathValuesForStep7(model).Concat(GetGraphPathValuesForStep7Safety(model));

    public static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> CreateGraphPathValuesWinCc(IGraph model)
    {
      var graphPathValues = new Dictionary<string, IScalarTypeDictionary<string, object>>();
      // Comfort and Basic panel checks are independent, so both panel types can be selected
      // together.
      if (PanelStructureHelper.HasComfortPanels(model))
      {
        graphPathValues.Add(CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCHMITypen.ComfortPanels"));
      }

      if (PanelStructureHelper.HasBasicPanels(model))
      {
        graphPathValues.Add(CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCHMITypen.BasicPanels2ndGen"));
      }

      // The ES option is always selected, whatever panels exist.
      graphPathValues.Add(CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCESRTOptionen.ES"));
      // The iterator runs here, when AddRange enumerates it, so the model is read at this point.
      graphPathValues.AddRange(GetGraphPathValuesForUpgradeAndLicenseCountWinCc(model), true);
      AddGraphPathValueForStringOption(model, graphPathValues, "WinCc", "WinCcCurrentSoftware");
      AddGraphPathValueForStringOption(model, graphPathValues, "WinCc", "WinCcCurrentEdition");
      AddGraphPathValueForStringOption(model, graphPathValues, "WinCc", "WinCcCurrentVersion");
      AddGraphPathValueForStringOption(model, graphPathValues, "WinCc", "WinCcDeliveryType");
      // The no-SUS choice is added for every configuration.
      graphPathValues.Add(CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.ESSUS.Auswahl.keinSUS"));

      return graphPathValues;
    }

    /// <summary>
    /// Yields one or two pairs: a CPU type only for the three device type strings tested here, and
    /// then always exactly one of the F-CPU yes or no choices.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValuesForDeviceTypeAndFailsafeStep7(IGraph model)
		{
			var deviceType = StructureHelper.GetSelectedControlDeviceType(model);
			// Any other device type, including null, yields no CPU type entry.
			if (deviceType == "S7_1200") yield return CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V13.STEP7V13.STEP7CPUTypauswahl.Controller-1200");
			else if (deviceType == "S7_1500") yield return CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V13.STEP7V13.STEP7CPUTypauswahl.Controller-1500");
			else if (deviceType == "S7_1500_Software_Controller") yield return CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V13.STEP7CPUTypauswahl.Controller-1500SW");

			if (StructureHelper.IsFailsafeSelected(model)) yield return CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7F-CPUAuswahl.F-CPUJA");
			else yield return CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7F-CPUAuswahl.F-CPUNEIN");
		}

		/// <summary>
		/// The dictionary is filled eagerly, so the model is read as soon as
		/// CreateGraphPathValuesStep7 calls this method, not when its result is enumerated.
		/// </summary>
		private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValuesForStep7(IGraph model)
		{
			var graphPathValues = new Dictionary<string, IScalarTypeDictionary<string, object>>();
			graphPathValues.AddRange(GetGraphPathValuesForDeviceTypeAndFailsafeStep7(model), true);
			graphPathValues.AddRange(GetGraphPathValuesForUpgradeAndLicenseCountStep7(model), true);
			AddGraphPathValueForStringOption(model, graphPathValues, "Step7", "Step7CurrentSoftware");
			AddGraphPathValueForStringOption(model, graphPathValues, "Step7", "Step7CurrentEdition");
			AddGraphPathValueForStringOption(model, graphPathValues, "Step7", "Step7CurrentVersion");
			// The NeinNUS answer is only added when the current STEP 7 version option holds the
			// V5455 value.
			if(SoftwareStructureHelper.GetVersionOptionStep7(model).ValueIsEqualTo("ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5.V5455"))
				graphPathValues.Add(CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5SUSvorhanden.NeinNUS"));
			AddGraphPathValueForStringOption(model, graphPathValues, "Step7", "Step7DeliveryType");
			// The no-SUS choice is always added for STEP 7.
			graphPathValues.Add(CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.SUSES.Auswahl.keinSUS"));
			return graphPathValues;
		}

		private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValuesForStep7Safety(IGraph model)
		{
			var graphPathValues = new Dictionary<string, IScalarTypeDictionary<string, object>>();
			// Exactly one of Ja or Nein is always added, depending on whether Safety is already in
			// use; a hidden answer does not count.
			var safetyAlreadyInUse = SoftwareStructureHelper.GetAlreadyInUseOptionStep7Safety(model);
			if (safetyAlreadyInUse.Visible && safetyAlreadyInUse.ValueIsEqualTo(true))
				graphPathValues.Add(CreateGraphPathValueForListOptionValue("PlantConfiguration.Software.STEP7V13.SafetyAdvanced.Safetyvorhanden.Ja"));
			else
				graphPathValues.Add(CreateGraphPathValueForListOptionValue("PlantConfiguration.Software.STEP7V13.SafetyAdvanced.Safetyvorhanden.Nein"));
			AddGraphPathValueForStringOption(model, graphPathValues, "Step7Safety", "Step7SafetyCurrentVersion");
			AddGraphPathValueForStringOption(model, graphPathValues, "Step7Safety", "Step7SafetyDeliveryType");
			// The licence count is added only when that field is visible and filled in.
			var licenceCount = SoftwareStructureHelper.GetLicenseCountOptionStep7Safety(model);
			if (licenceCount.Visible && licenceCount.HasValue)
				graphPathValues.Add(CreateGraphPathValueForNumberOption("PlantConfiguration.Software.STEP7V13.SafetyAdvanced.AnzahlLizenzenSafety", licenceCount.Value));
			// The Safety no-SUS choice is added in every case.
			graphPathValues.Add(CreateGraphPathValueForListOptionValue("PlantConfiguration.Software.STEP7V13.SafetyAdvanced.SUSLieferform.keinSUS"));
			return graphPathValues;
		}

		/// <summary>
		/// Lazy iterator that routes the licence count to the upgrade node or the new-licence node,
		/// depending on whether STEP 7 is already in use.
		/// </summary>
		private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValuesForUpgradeAndLicenseCountStep7(IGraph model)
		{
			// Unlike the Safety check, this answer counts even when the option is hidden.
			bool alreadyInUse = SoftwareStructureHelper.GetAlreadyInUseOptionStep7(model).ValueIsEqualTo(true);
			var licenseCount = SoftwareStructureHelper.GetLicenseCountOptionStep7(model);
			bool hasLicenseCount = licenseCount.Visible && licenseCount.HasValue;
			// For example, in use with a visible count of 3 yields vorhanden, the STEP7
			// configuration choice, and UpgradeES.AnzahlLizenzen = 3.
			if (alreadyInUse)
			{
				yield return CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7vorhanden.vorhanden");
				yield return CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.AuswahlKonfiguration.STEP7");
				if (hasLicenseCount)
				{
					yield return CreateGraphPathValueForNumberOption("ConfigurationWizard.Software.STEP7V14.UpgradeES.AnzahlLizenzen", licenseCount.Value);
				}
			}
			else
			{
				// Not in use with a count of 3 yields nichtvorhanden and NeuES.AnzahlLizenzen = 3;
				// with no visible count, only nichtvorhanden is yielded.
				yield return CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7vorhanden.nichtvorhanden");
				if (hasLicenseCount)
				{
					yield return CreateGraphPathValueForNumberOption("ConfigurationWizard.Software.STEP7V14.NeuES.AnzahlLizenzen", licenseCount.Value);
				}
			}
		}

    /// <summary>
    /// Follows the same pattern as the STEP 7 version, but an in-use WinCC adds no extra
    /// configuration choice.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValuesForUpgradeAndLicenseCountWinCc(IGraph model)
    {
      // Visibility is not checked here, so a hidden option with a true value still counts as in
      // use.
      bool alreadyInUse = SoftwareStructureHelper.GetAlreadyInUseOptionWinCc(model).ValueIsEqualTo(true);
      var licenseCount = SoftwareStructureHelper.GetLicenseCountOptionWinCc(model);
      bool hasLicenseCount = licenseCount.Visible && licenseCount.HasValue;
      // The count goes to the ESUpgrade node when WinCC is in use and to the ESNeu node otherwise,
      // never to both.
      if (alreadyInUse)
      {
        yield return CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCvorhanden.vorhanden");
        if (hasLicenseCount)
        {
          yield return CreateGraphPathValueForNumberOption("ConfigurationWizard.Software.WinCCV14.ESUpgrade.AnzahlLizenzen", licenseCount.Value);
        }
      }
      else
      {
        yield return CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCvorhanden.nichtvorhanden");
        if (hasLicenseCount)
        {
          yield return CreateGraphPathValueForNumberOption("ConfigurationWizard.Software.WinCCV14.ESNeu.AnzahlLizenzen", licenseCount.Value);
        }
      }
    }
  }
}
