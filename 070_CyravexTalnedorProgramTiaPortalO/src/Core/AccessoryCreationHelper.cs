/*
 * Static helpers for AccessoryCreator's option processing. They collect a device's modules and
 * narrow them through a filter the caller supplies, and pick the devices of one device type from a
 * solution graph. They also decide whether an accessory option carries an article number, and turn
 * a plug or terminal option value into an article-group name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    public static class AccessoryCreationHelper
    {
        #region Methods

        /// <summary>
        /// Gets the device's modules from the graph and returns whatever the supplied function
        /// makes of them, so the caller's filter decides which modules receive an accessory.
        /// </summary>
        public static IEnumerable<Article> GetCorrectModules(string type, Device device, ISolutionGraph solutionGraph, Func<IEnumerable<Module>, IEnumerable<Article>> action)
        {
            IEnumerable<Module> modules = DeviceHelper.GetModules(solutionGraph, device, false);
            return action(modules);
        }

        public static List<Device> GetLocalDevices(KeyValuePair<string, Dictionary<Key, string>> deviceOption, ISolutionGraph solutionGraph)
        {
            return solutionGraph.GetDevices().Where(p => p.DeviceTypeId == deviceOption.Key).ToList();
        }

        /// <summary>
        /// Front connectors and terminal modules get an empty number, which makes AccessoryCreator
        /// pick their accessory by article group rather than by exact article number.
        /// </summary>
        public static string GetMlfb(string accessoryPairValue, string type, ISolutionGraph solutionGraph)
        {
            if (type == "FrontConnector" || type == "Terminalmodule")
                return string.Empty;

            return accessoryPairValue;
        }

        /// <summary>
        /// Matching is by suffix, so a value ending in "FrontPlugOption.PushIn" becomes
        /// "FrontConnectorPushIn", and a value that matches none of the six suffixes is returned
        /// unchanged.
        /// </summary>
        public static string GetRealValue(UserSelectionConfiguratorOptionalString option, ISolutionGraph graph)
        {
            if (option.Value.EndsWith("FrontPlugOption.ScrewContact"))
                return "FrontConnectorScrewContacts";
            if (option.Value.EndsWith("FrontPlugOption.SpringContact"))
                return "FrontConnectorSpringContacts";
            if (option.Value.EndsWith("FrontPlugOption.PushIn"))
                return "FrontConnectorPushIn";
            if (option.Value.EndsWith("TerminalModuleOption.ScrewContact"))
                return "TerminalModuleScrewContacts";
            if (option.Value.EndsWith("TerminalModuleOption.SpringContact"))
                return "TerminalModuleSpringContacts";
            if (option.Value.EndsWith("TerminalModuleOption.FastConnect"))
                return "TerminalModuleFastConnect";
            return option.Value;
        }

        #endregion
    }
}
