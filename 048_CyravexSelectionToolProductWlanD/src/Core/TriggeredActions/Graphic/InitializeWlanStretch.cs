/*
 * Recomputes two derived display values, the Fresnel zone radius and the free-space loss, whenever
 * one of the listed options changes. Both are computed from the stretch option and written back as
 * two-decimal strings. An unset stretch is first stored in the model as 0. A result of exactly
 * zero clears the target option to null instead of showing "0.00".
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic
{
    using System;
    using System.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
    using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    ///     Calculates the radius of the fresnel zone and the free space loss from the wlan stretch.
    /// </summary>
    internal class InitializeWlanStretch : WlanDistanceConfiguratorTriggeredAction
    {
        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        public InitializeWlanStretch(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
            : base(wlanDistanceConfiguratorMetaInfos)
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
        }

        /// <summary>
        ///     Auslöser von Aktionen.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                // A change to any of these options re-runs Execute; country, standard and channel
                // matter because they feed the frequency and the Fresnel calculation.
                yield return "WlanDistanceConfigurator";
                yield return "AntennaDistance";
                yield return "Country";
                yield return "IeeeStandard";
                yield return "WlanChannel";
            }
        }

        /// <summary>
        /// Wird bei einer Änderung ausgeführt.
        /// </summary>
        /// <param name="model">Das Modell.</param>
        /// <param name="changedOptions">Die Eigenschaften, die geändert wurden. Für die erste Initialisierung null.</param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalInt stretch = WlanDistanceStructureHelper.GetWlanStretch(model);
            if (!stretch.HasValue)
            {
                // Writes 0 into the model option itself, not just a local copy, so the stretch
                // counts as set from now on.
                stretch.Value = 0;
            }
			var stretchValue = stretch.Value;
            UserSelectionConfiguratorOptionalString radiusFresnelZone = WlanDistanceStructureHelper.GetRadiusFresnelZoneOption(model);
            // Uses the model as well as the stretch, so channel and standard changes alter the
            // radius even with the stretch unchanged.
            double fresnelZoneValue =
                WlanDistanceConfigurationHelper.CalcRadiusFresnelZone(model, _wlanDistanceConfiguratorMetaInfos.ProductService, stretchValue);
            // ToString("F2") without a provider formats with the current culture. For example,
            // 3.456 becomes "3.46" with a point or a comma as the culture requires. Negative
            // nonzero values are kept because of Math.Abs.
            radiusFresnelZone.Value = Math.Abs(fresnelZoneValue) > 0 ? fresnelZoneValue.ToString("F2") : null;

            UserSelectionConfiguratorOptionalString freeSpaceLoss = WlanDistanceStructureHelper.GetFreeSpaceLossOption(model);
            // Frequency comes from the model's current selections; the loss below combines it with
            // the stretch.
            int frequency = WlanDistanceConfigurationHelper.GetFrequency(model, _wlanDistanceConfiguratorMetaInfos.ProductService);
            double freeSpaceLossValue = WlanDistanceConfigurationHelper.CalcFreeSpaceLoss(stretchValue, frequency);
            freeSpaceLoss.Value = Math.Abs(freeSpaceLossValue) > 0 ? freeSpaceLossValue.ToString("F2") : null;
        }
    }
}
