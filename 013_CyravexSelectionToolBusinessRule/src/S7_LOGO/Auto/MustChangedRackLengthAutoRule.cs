/*
 * Brings each LOGO rack's "RackLength" property and its rack article into line. For every (device,
 * device graph) pair collected in OnDeviceSelected, Then builds a "Controller" device type, gets a
 * calculation service for it and walks all racks. A value of "Auto" selects the shortest possible
 * rack for the total module width. An empty value writes the rack article's catalog width in
 * millimeters. Any other value is read as millimeters and used to look up a rack article of that
 * width. Afterwards RackExistsFact and a passed fact are inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Filters;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto
{
    /// <summary>
    /// Regel MustChangedRackLengthAutoRule
    /// </summary>
    public class MustChangedRackLengthAutoRule : BaseDeviceAutoRule
    {
        #region Constructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public MustChangedRackLengthAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Methode um mehrfach Constraints zu sammeln
        /// </summary>
        /// <param name="deviceGraph"></param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Graphs without a device add no constraint, so Then never receives them.
            if (null == device)
                return;

            // Storing the device with its graph lets Then skip a second GetDevice lookup.
            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }

        /// <summary>
        /// Racklänge an die gesteckten Module anpassen und Fakten eintragen
        /// </summary>
        public override void Then()
        {
            base.Then();

            foreach (var entry in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                var device = entry.Item1;
                var deviceGraph = entry.Item2;

                if (device == null)
                    throw new RuleException(this, "Device ist null");

                // The same device type is used to get the calculation service and to query rack
                // articles below.
                var deviceType = new DeviceType(device.DeviceTypeId, new DeviceFamily("Controller"));
                // Then throws a RuleException when no calculation service exists for this device
                // type.
                ICalculationService calculationService = CalculationServiceLocator.GetCalculationService(deviceType, ProductService);
                if (calculationService == null)
                    throw new RuleException(this, "calculation service is null.");

                foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device, false))
                {
                    // A value that is not a string becomes null through "as" and is handled like
                    // an empty length.
                    var rackLength = rack.Properties.GetKeyValue("RackLength") as string;

                    if (rackLength == "Auto")
                    {
                        // Total width of the device's modules, measured in its device graph.
                        var modulesWidth = CalculationHelper.CalculateDimensionModulesWidth(device, deviceGraph, ProductService).ValueWithUnit;
                        var possibleRacks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType, false, true);
                        // The width is passed in meters as a double. Example: 144 mm of modules is
                        // passed as 0.144.
                        RuleHelper.SetToShortestPossibleRack(rack, possibleRacks, modulesWidth.AsUnit(Unit.Meter).AsDouble());
                    }
                    else if (string.IsNullOrEmpty(rackLength))
                    {
                        // Stores the rack's catalog width in millimeters, so on the next run this
                        // rack takes the explicit-length branch.
                        rack.Properties.Add("RackLength", ProductService.GetArticlePropertyValue(rack.Mlfb, "Width").AsUnit(Unit.MilliMeter).AsString(null, false));
                    }
                    else
                    {
                        // Example: "160" becomes 160 mm, which is then used to search rack
                        // articles with Width 160 mm.
                        var width = ValueWithUnit.Create(rackLength, Unit.MilliMeter, null);
                        var mlfb = ProductService.GetArticlesByProperties(deviceType.Name, "Rack", default(EditionsFilterMode),
                            new Dictionary<string, ValueWithUnit> { { "Width", width } }).FirstOrDefault();

                        // Mlfb stays unchanged when no rack article matches the width or when the
                        // match is the current article.
                        if (!string.IsNullOrEmpty(mlfb) && mlfb != rack.Mlfb)
                            rack.Mlfb = mlfb;
                    }
                }
            }

            // Both facts are inserted even when no rack was processed.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);
        }

        /// <summary>
        /// Regel auslösen wenn im Projekt das Device LOGO existiert
        /// </summary>
        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
        #endregion
    }
}
