using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels
{
    /// <summary>
    /// The 2L load current of one module, as entered by the user; it starts with the value stored
    /// on the module.
    /// </summary>
    internal class LoadCurrentViewModel : ViewModelBase
    {
        private double _value;

        public LoadCurrentViewModel(IDc24VoltCalculationService calculationService, ISolutionGraph graph, Module module)
        {
            _value = calculationService.GetLoadCurrent2L(graph, module);
        }

        public event Action ValueChanged;

        /// <summary>
        /// Upper limit of the editor, as the product data gives it; null when there is none.
        /// </summary>
        public string MaxValue { get; set; }

        public double Value
        {
            get { return _value; }
            set
            {
                if (Math.Abs(_value - value) < double.Epsilon)
                {
                    return;
                }

                _value = value;
                RaisePropertyChanged(() => Value);
                ValueChanged?.Invoke();
            }
        }
    }
}
