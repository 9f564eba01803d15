/*
 * Exposes one numeric product option to the wizard UI as bindable limits, step, value and display
 * precision, reading them from the wrapped OptionNumber and sending writes through the
 * configurator core. When the option changes, the precision is recomputed first and then every
 * property is re-announced together.
 */
using System;
using System.Globalization;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;
using Microsoft.Practices.Prism;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels
{
    public class OptionNumberViewModel : OptionViewModelBase
    {
        #region Constructor

        public OptionNumberViewModel(OptionNumber option, ProductDefinitionConfiguratorCore core) : base(option, core)
        {
            DecimalPlaces = GetDecimalPlaces();
        }

        #endregion

        #region Properties

        public double Max
        {
            get { return OptionNumber.MaxValue; }
        }

        public double Min
        {
            get { return OptionNumber.MinValue; }
        }

        private OptionNumber OptionNumber
        {
            get { return (OptionNumber) ProductDefinitionElement; }
        }

        public double StepSize
        {
            get { return OptionNumber.StepSize; }
        }

        public double Value
        {
            // The option keeps its value as text, so it is parsed with the invariant culture and
            // "1.5" reads as 1.5 in any locale.
            get { return Convert.ToDouble(OptionNumber.Value.StringValue, CultureInfo.InvariantCulture); }
            set
            {
                // Double.Epsilon is the smallest positive double, so only an exactly equal value
                // is skipped.
                if (Math.Abs(Value - value) < Double.Epsilon)
                {
                    return;
                }

                Core.SetValue(OptionNumber, value);
            }
        }

        public int DecimalPlaces { get; private set; }

        #endregion

        #region Methods

        protected override void OnOptionChanged(object sender, ObjectChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);

            // Recomputed before the notifications, since DecimalPlaces has a private setter that
            // raises no event itself.
            DecimalPlaces = GetDecimalPlaces();

            RaisePropertyChanged(() => Max);
            RaisePropertyChanged(() => Min);
            RaisePropertyChanged(() => StepSize);
            RaisePropertyChanged(() => Value);
            RaisePropertyChanged(() => DecimalPlaces);
        }

        /// <summary>
        /// Scales the step by growing powers of ten until it is whole: for 0.25, 0.25 and 2.5 fail
        /// and 25 passes, giving 2. If no power up to 10^19 makes it whole, the result is 20.
        /// </summary>
        private int GetDecimalPlaces()
        {
            var decimalPlaces = 0;
            var value = (decimal)OptionNumber.StepSize;
            for (var dc = 0; dc < 20; dc++)
            {
                var scaledStep = value * (decimal)Math.Pow(10, decimalPlaces);
                if (scaledStep == Math.Round(scaledStep))
                {
                    break;
                }

                decimalPlaces++;
            }
            return decimalPlaces;
        }

        #endregion
    }
}
