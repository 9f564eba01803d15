using System;
using System.Globalization;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    /// <summary>
    /// Business rule to find a maximum current for all digital outputs.
    /// </summary>
    public class MaxSumCurrentAutoRule : BaseDeviceAutoRule
    {
        #region Constants

        /// <summary>
        /// Used both as the cap above 55 degrees and as the cap for vertical mounting.
        /// </summary>
        private const string MaximalHorizontalCurrent = "4";
        #endregion

        #region Methods

        #region Private

        /// <summary>
        /// Returns the maximum current depending on installation temperature.
        /// </summary>
        /// <param name="installationTemperatureNumber">Installation temperature.</param>
        /// <returns>Maximum value depending on temperatures.</returns>
        private static ValueWithUnit GetMaxCurrent(int? installationTemperatureNumber)
        {
            if (installationTemperatureNumber <= 40)
            {
                return ValueWithUnit.Create("6", Unit.Ampere);
            }
            if (installationTemperatureNumber > 40 && installationTemperatureNumber <= 55)
            {
                return ValueWithUnit.Create("5", Unit.Ampere);
            }
            return ValueWithUnit.Create(MaximalHorizontalCurrent, Unit.Ampere);
        }

        /// <summary>
        /// Returns the maximum current for a device filtered by mlfb
        /// </summary>
        /// <param name="device">The device to find the max current for.</param>
        /// <param name="mlfb">The mlfb to filter the max current.</param>
        /// <returns>Returns the max currents.</returns>
        private ValueWithUnit GetMaxCurrentValue(IGraphElement device, string mlfb)
        {
            // Vertical mounting always uses the 4 A cap, ignoring temperature and the article's
            // own sum current.
            if ((string) device.GetProperty("InstallationPosition") == "vertical")
            {
                return ValueWithUnit.Create(MaximalHorizontalCurrent, Unit.Ampere);
            }
            // An unparsable or missing TemperatureMax becomes null and so leads to the 4 A cap.
            ValueWithUnit maxCurrent = GetMaxCurrent(GetPropertyAsInteger((string) device.GetProperty("TemperatureMax")));
            ValueWithUnit sumCurrent = ProductService.GetArticlePropertyValue(mlfb, "SumCurrent");
            if (sumCurrent.IsNull)
            {
                return maxCurrent;
            }
            // The smaller of the article limit and the temperature limit wins, e.g. an article
            // value of 8 A at 50 degrees gives 5 A.
            return sumCurrent > maxCurrent ? maxCurrent : sumCurrent;
        }

        /// <summary>
        /// Returns a value if a string bean parsed as integer value.
        /// </summary>
        /// <param name="parseProperty">The string to parse.</param>
        /// <returns>Returns a integer value if it can be parsed otherwise null.</returns>
        private static int? GetPropertyAsInteger(string parseProperty)
        {
            int integerValue;
            return int.TryParse(parseProperty, out integerValue) == false
                ? (int?) null
                : integerValue;
        }

        #endregion

        #region Protected

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        #endregion

        #endregion

        #region IRule Member

        /// <summary>
        /// Find the digital output modules and set the maximum sum current of the matching ones.
        /// </summary>
        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                throw new NullReferenceException("solutionGraph");
            }

            foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                Device device = GetDevice(deviceGraph);
                var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DigitalOutput",
                    deviceGraph, ProductService);
                bool anyModuleChanged = false;
                foreach (Module module in modules)
                {
                    // Only this one article number is limited; other digital output modules are
                    // left unchanged.
                    if (module.Mlfb == "6ES7138-4FB04-0AB0")
                    {
                        ValueWithUnit maxCurrent = GetMaxCurrentValue(device, module.Mlfb);
                        string sumCurrent = (string) module.GetProperty("SumCurrent");
                        // An existing value is kept when it is below the cap, so a user's lower
                        // setting survives. For example 3 stays 3 under a 5 A cap, while 7 becomes
                        // 5.
                        if (!string.IsNullOrEmpty(sumCurrent))
                        {
                            double maxDoubleCurrent = maxCurrent.AsDouble();
                            // Parsed with the invariant culture, so the stored value must use a
                            // dot as the decimal separator.
                            double doubleCurrent = Convert.ToDouble(sumCurrent, CultureInfo.InvariantCulture);
                            module.SetProperty("SumCurrent", maxDoubleCurrent > doubleCurrent ? sumCurrent : maxCurrent.AsString(),
                                true);
                        }

                        else
                        {
                            module.SetProperty("SumCurrent", maxCurrent.AsString(), true);
                        }
                        if (!anyModuleChanged)
                        {
                            anyModuleChanged = true;
                        }
                    }
                }

                // Any matching module counts as changed, even when its value stayed the same.
                if (anyModuleChanged)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }
            FactLocator.Insert(new RulePassedFact<MaxSumCurrentAutoRule>(), this);
        }

        /// <summary>
        /// Default business rule when-method
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }

        #endregion
    }
}
