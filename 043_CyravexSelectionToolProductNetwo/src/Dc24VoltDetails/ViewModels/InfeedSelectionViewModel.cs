using System;
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels
{
    /// <summary>
    /// Whether a module feeds its own 2L supply ("infeed"); it starts with the value stored on the
    /// module and can be changed only where the separate infeed is optional.
    /// </summary>
    internal class InfeedSelectionViewModel : ViewModelBase
    {
        private bool _value;

        public InfeedSelectionViewModel(Module module)
        {
            var storedValue = module.GetProperty("InfeedBySeparateDc24VoltPowerSupply") ?? bool.FalseString;
            _value = Convert.ToBoolean(storedValue, CultureInfo.InvariantCulture);
        }

        public event Action ValueChanged;

        public bool CanChangeInfeed2L { get; set; }

        public bool Value
        {
            get { return _value; }
            set
            {
                if (_value == value || !CanChangeInfeed2L)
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
