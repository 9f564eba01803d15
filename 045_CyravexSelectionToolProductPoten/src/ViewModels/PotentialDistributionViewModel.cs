using System.Collections.Generic;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.States;
using Cyravex.SelectionTool.Product.PotentialDistribution.Model;
using Cyravex.SelectionTool.Product.PotentialDistribution.Printing;
using Cyravex.SelectionTool.Product.PotentialDistribution.Printing.ValueObjects;

namespace Cyravex.SelectionTool.Product.PotentialDistribution.ViewModels
{
    /// <summary>
    /// The potential distribution module: the selected device, its chart zoom and, per rack, the
    /// cross-section pictures of its occupied slots as the print provider makes them.
    /// </summary>
    public class PotentialDistributionViewModel : ModuleViewModelBase
    {
        public const string ApplicationModuleName = "PotentialDistribution";

        public PotentialDistributionViewModel() : base(ApplicationModuleName)
        {
            Model = new PotentialDistributionModel();
        }

        public PotentialDistributionModel Model { get; }

        /// <summary>
        /// Made when the view reads them; null when the device has nothing to show.
        /// </summary>
        public IEnumerable<PotentialPrintObject> Potentials
        {
            get
            {
                var provider = new PotentialDistributionPrintProvider();
                return provider.CanPrint(Model.MainDevice)
                    ? provider.GetPrintData(Model.MainDevice).Content as IEnumerable<PotentialPrintObject>
                    : null;
            }
        }

        /// <summary>
        /// Takes the device last selected in the business state machine.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            Model.MainDevice = Model.StateMachineClientBusiness.GetState<DevicesSelectedState>()?.Device;
            Model.SetDefaultSliderZoom(Model.MainDevice);
            RaisePropertyChanged(() => Model);
            RaisePropertyChanged(() => Potentials);
        }

        public override void Reset()
        {
            base.Reset();
            Model.Reset();
            RaisePropertyChanged(() => Potentials);
        }
    }
}
