/*
 * Turns a sequence of power supply consumption records into row view models that all share one
 * culture, for display in a data grid.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Specific.Dc24Volt;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Popups
{
    public class PowerSupplyDataGridViewModel : ViewModelBase
    {
        #region Constructors

        public PowerSupplyDataGridViewModel(CultureInfo culture, IEnumerable<PowerSupplyConsumptionData> data)
        {
            // The source is enumerated once here, so later changes to it are not reflected; a null
            // data argument makes Select throw ArgumentNullException.
            ConsumptionData = new ObservableCollection<ConsumptionDataViewModel>(data.Select(d =>
            {
                return new ConsumptionDataViewModel(culture, d);
            }));
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Getter-only, so the collection instance never changes after construction, but its
        /// contents still can.
        /// </summary>
        public ObservableCollection<ConsumptionDataViewModel> ConsumptionData { get; }

        #endregion Properties
    }
}
