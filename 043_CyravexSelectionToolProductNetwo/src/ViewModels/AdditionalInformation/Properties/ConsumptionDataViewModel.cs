/*
 * Read-only display wrapper that formats a power supply's consumption figures as strings in the
 * given culture. Currents are shown with one decimal and an " A" suffix; the concurrency factor
 * and load current reserve are shown as whole numbers with " %". Each getter reads the data object
 * again, but no change notification is raised, so bindings show new values only when they are
 * re-read.
 */
using System.Globalization;
using Cyravex.Business.SelectionTool.Specific.Dc24Volt;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    public class ConsumptionDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Used for every current value. For example, 12.34 becomes "12.3" under the invariant
        /// culture and "12,3" under a culture that uses a comma as the decimal mark.
        /// </summary>
        private const string DoubleFormat = "F1";
        private readonly CultureInfo _culture;
        private readonly PowerSupplyConsumptionData _data;


        public ConsumptionDataViewModel(CultureInfo culture, PowerSupplyConsumptionData data)
        {
            _culture = culture;
            _data = data;
        }


        public string ActualConsumption
        {
            get { return string.Format("{0} A", _data.ActualConsumption.ToString(DoubleFormat, _culture)); }
        }

        public string ConcurrencyFactor
        {
            // "F0" rounds to a whole number, so 79.6 becomes "80 %".
            get { return string.Format("{0} %", _data.ConcurrencyFactor.ToString("F0", _culture)); }
        }

        public string Difference
        {
            get { return string.Format("{0} A", _data.Difference.ToString(DoubleFormat, _culture)); }
        }

        public string LoadCurrentReserve
        {
            get { return string.Format("{0} %", _data.LoadCurrentReserve.ToString("F0", _culture)); }
        }

        public string Name
        {
            // Passed through without culture formatting.
            get { return _data.Name; }
        }

        public string NetworkCurrentConsumption
        {
            get { return string.Format("{0} A", _data.NetworkCurrentConsumption.ToString(DoubleFormat, _culture)); }
        }

        public string TargetConsumption
        {
            get { return string.Format("{0} A", _data.TargetConsumption.ToString(DoubleFormat, _culture)); }
        }
    }
}
