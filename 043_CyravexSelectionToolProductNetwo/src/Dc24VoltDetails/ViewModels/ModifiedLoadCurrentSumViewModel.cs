using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels
{
    /// <summary>
    /// The 2L current sum of the segment a module feeds: the calculated value, which the user may
    /// replace by an own value ("ModifiedL2Sum" on the module). The calculation service uses that
    /// own value in place of the calculated one.
    /// </summary>
    internal class ModifiedLoadCurrentSumViewModel : ViewModelBase
    {
        private const string PropertyKeyModifiedSum = "ModifiedL2Sum";

        private bool _hasModified;
        private double _modifiedValue;

        public ModifiedLoadCurrentSumViewModel(IDc24VoltCalculationService calculationService, ILocaleAppComponent localeAppComponent,
            ISolutionGraph graph, Module module)
        {
            // The calculated sum belongs to the module's own 2L interface; a module without one
            // has no sum of its own.
            var networkInterface2L = NetworkHelper.GetNetworkInterfaces(graph, (Article)module)
                .FirstOrDefault(ni => ni.NetworkType == "Dc24Volt" && ni.GetProperty("Dc24VoltInterfaceType") as string == "Dc24Volt2L");
            Value = null == networkInterface2L ? 0.0 : calculationService.GetCurrentConsumption(graph, networkInterface2L);

            var storedValue = module.GetProperty(PropertyKeyModifiedSum);
            _hasModified = null != storedValue;
            _modifiedValue = _hasModified ? Convert.ToDouble(storedValue, CultureInfo.InvariantCulture) : Value;
        }

        public event Action ValueChanged;

        /// <summary>
        /// True when the user's own sum replaces the calculated one; clearing it returns to the
        /// calculated sum.
        /// </summary>
        public bool HasModified
        {
            get { return _hasModified; }
            set
            {
                if (_hasModified == value)
                {
                    return;
                }

                _hasModified = value;
                RaisePropertyChanged(() => HasModified);
                ValueChanged?.Invoke();
            }
        }

        /// <summary>
        /// Entering an own sum switches HasModified on.
        /// </summary>
        public double ModifiedValue
        {
            get { return _modifiedValue; }
            set
            {
                if (Math.Abs(_modifiedValue - value) < double.Epsilon)
                {
                    return;
                }

                _modifiedValue = value;
                RaisePropertyChanged(() => ModifiedValue);
                HasModified = true;
                ValueChanged?.Invoke();
            }
        }

        /// <summary>
        /// The calculated sum.
        /// </summary>
        public double Value { get; }

        /// <summary>
        /// An own sum that differs from the stored one is listed as invariant text; a stored own
        /// sum that was cleared is listed with a null value, which removes it.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> GetChangedProperties(Article originalArticle)
        {
            var storedValue = originalArticle.GetProperty(PropertyKeyModifiedSum);
            if (HasModified)
            {
                if (null == storedValue || Math.Abs(Convert.ToDouble(storedValue, CultureInfo.InvariantCulture) - ModifiedValue) > double.Epsilon)
                {
                    yield return new KeyValuePair<string, object>(PropertyKeyModifiedSum, ModifiedValue.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (null != storedValue)
            {
                yield return new KeyValuePair<string, object>(PropertyKeyModifiedSum, null);
            }
        }
    }
}
