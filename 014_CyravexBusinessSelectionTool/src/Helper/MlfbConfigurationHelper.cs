/*
 * Converts between an article code string and the selection options of a decision graph.
 * GetConfiguredMlfb writes each chosen option's MlfbValue into a base code at its 1-based
 * MlfbPosition. GetConfiguredDecisionGraph goes the other way: it clears all choices, then marks
 * the options whose position and value match the code's characters. An option counts as chosen
 * when its properties hold a Value key.
 */
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.DeviceTypes;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Globalization;
using Cyravex.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Helper
{
    public static class MlfbConfigurationHelper
    {
        #region Public methods

        public static IEnumerable<Units.ValueWithUnit> GetConfiguredIpcMlfbs(IProductService productService)
        {
            // Base codes returned for more than one IPC device type appear only once.
            return Ipc.GetAll().SelectMany(ipcDeviceType => productService.GetArticlePropertyValues(ipcDeviceType, "BasicMlfb")).Distinct();
        }

        public static string GetConfiguredMlfb(string basicMlfb, IDecisionGraph decisionGraph)
        {
            string configuredMlfb = basicMlfb;

            // Options without a Value key are ignored. Options missing either MLFB property, or
            // holding an empty string in one, leave the code unchanged.
            foreach (SelectionOption selectOpt in decisionGraph.GetSelectionOptions().Where(selectOpt => selectOpt.Properties.ContainsKey("Value")).ToList())
            {
                object mlfbPosition = null;
                object mlfbValue = null;

                if (selectOpt.Properties.TryGetValue("MlfbPosition", out mlfbPosition) &&
                    selectOpt.Properties.TryGetValue("MlfbValue", out mlfbValue) &&
                    false == mlfbPosition.IsStringAndNullOrEmpty() &&
                    false == mlfbValue.IsStringAndNullOrEmpty())
                {
                    // MlfbPosition is 1-based, so a position of 3 addresses index 2. A non-numeric
                    // position makes Convert.ToInt32 throw.
                    int position = Convert.ToInt32(mlfbPosition.ToString().Trim());
                    configuredMlfb = configuredMlfb.Replace(position - 1, mlfbValue.ToString().Trim());
                }
            }

            return configuredMlfb;
        }

        public static IDecisionGraph GetConfiguredDecisionGraph(string configuredMlfb, IDecisionGraph decisionGraph)
        {
            char[] configuredMlfbArray = configuredMlfb.ToCharArray();
            var selectionOptions = decisionGraph.GetSelectionOptions();
            // Clearing first means only options matched below end up chosen.
            SetAllOptionEmpty(selectionOptions);

            for (int i = 0; i < configuredMlfbArray.Length; i++)
            {
                int position = i + 1;

                if (null != selectionOptions)
                {
                    // Both properties are compared as strings against a single character, so only
                    // options with a one-character MlfbValue can match. FirstOrDefault picks one
                    // option per position.
                    var selectionOption = selectionOptions.Where(selectOpt => selectOpt.Properties.GetKeyValue("MlfbPosition") as string == position.ToString(System.Globalization.CultureInfo.InvariantCulture))
                                                          .FirstOrDefault(selectOpt => selectOpt.Properties.GetKeyValue("MlfbValue") as string == configuredMlfbArray[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                    if (null != selectionOption)
                    {
                        selectionOption.Properties.SetKeyValue("Value", bool.TrueString);
                    }
                }
            }

            // Returns the graph that was passed in, not a copy.
            return decisionGraph;
        }

        private static void SetAllOptionEmpty(IEnumerable<SelectionOption> selectionOptions)
        {
            if (null == selectionOptions || false == selectionOptions.Any()) { return; }
            foreach (var option in selectionOptions.Where(item => item.Properties.ContainsKey("Value")))
            {
                option.Properties.Remove("Value");
            }
        }



        #endregion
    }
}
