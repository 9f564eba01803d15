using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ValueObjects;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    internal partial class BuCalculator
    {
        /// <summary>
        /// Adds TemperatureCapture=True only for analog input modules when the user chose temperature
        /// compensation. Otherwise it returns an empty dictionary, so the default False stays.
        /// </summary>
        private static IDictionary<string, string> GetAnalogModulesTemperatureCaptureBaseUnitsProperties(
            IEnumerable<string> articleGroups, BaseUnitSelection selection)
        {
            var buProperties = new Dictionary<string, string>();
            if (selection.TemperatureCompensation && articleGroups.Contains("AnalogInput"))
            {
                buProperties.SetKeyValue("TemperatureCapture", bool.TrueString);
            }

            return buProperties;
        }
    }
}
