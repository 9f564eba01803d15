/*
 * Keeps the access point's first antenna selector in line with the RCOAX settings. If RCOAX is
 * hidden, unset or false, the selector is made editable again and a previously inserted RCOAX
 * article is removed. Otherwise GetAntennaMlfb derives the article number from the RCOAX frequency
 * and writes it into that selector. The selector is then locked, and its count is set to the RCOAX
 * length per access point, rounded up. Any of the listed triggers, including count or device
 * changes, repeats this whole calculation.
 */
using System;
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions
{
    /// <summary>
    /// Triggers on changes to antenna list and updates the RCOAX antenna of the access point.
    /// </summary>
    internal class SetCableAntenna : IwlanTriggeredActionBase
    {
        public SetCableAntenna(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
            // nothing to do
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AntennaList";
                yield return "NeedRcoax";
                yield return "RCoaxLength";
                yield return "RCoaxFrequency";
                yield return "Count";
                yield return "Device";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Aktualisiert RCOAX-Selector-Antenne

            // Zugriff auf notwendige Optionen + Listenelement herstellen
            UserSelectionConfiguratorOptionalBool needRcoax = model.GetNeedRcoaxOption();
            // All three conditions must hold for RCOAX to apply; any one failing undoes the RCOAX
            // setup.
            if (!needRcoax.Visible || !needRcoax.HasValue || !needRcoax.Value)
            {
                RemoveRcoaxAntennaFromAccessPoint(model);
                return;
            }

            UserSelectionConfiguratorOptionalString rcoaxSelectorFirstAntenna = model.GetFirstAntennaOptionFromAccessPoint();
            // Without a first antenna selector there is nothing to update.
            if (rcoaxSelectorFirstAntenna == null)
            {
                return;
            }

            UserSelectionConfiguratorOptionalInt rcoaxSelectorFirstAntennaCount = model.GetDeviceOrAntennaCountOption(rcoaxSelectorFirstAntenna);
            
            // berechne neue Antennenartikelnummer
            var antennaMlfb = GetAntennaMlfb(model);
            // A missing length or frequency, or an unrecognized frequency, yields no article. The
            // selector is then cleared, and the lock and count are left as they were.
            if (string.IsNullOrEmpty(antennaMlfb))
            {
                rcoaxSelectorFirstAntenna.ClearValue();
                return;
            }

            rcoaxSelectorFirstAntenna.Value = antennaMlfb;
            UserSelectionConfiguratorOptionalBool needRcoaxOption = model.GetNeedRcoaxOption();
            var antennaNotEditableOption = model.GetAntennaNotEditableOption(rcoaxSelectorFirstAntenna);
            // At this point RCOAX is known to be true, so the selector is locked against user
            // edits.
            antennaNotEditableOption.Value = needRcoaxOption.HasValue && needRcoaxOption.Value;
            // neue Antennenanzahl für RCOAX: aufrunden auf erforderliche Accesspointanzahl
            UserSelectionConfiguratorOptionalInt rcoaxLength = model.GetRCoaxLengthOption();
            UserSelectionConfiguratorOptionalInt accessPointCount = model.GetAccessPointCountOption();
            // A non-null article implies the length is visible and set. Example: length 10 and 4
            // access points give 10 / 4.0 = 2.5, rounded up to 3. A missing or zero access point
            // count gives 0 instead of dividing.
            rcoaxSelectorFirstAntennaCount.Value = accessPointCount.HasValue && accessPointCount.Value != 0 ?
                (int) Math.Ceiling(rcoaxLength.Value / (double) accessPointCount.Value) :
                0;
        }

        private static string GetAntennaMlfb(IGraph model)
        {
            UserSelectionConfiguratorOptionalInt rcoaxLength = model.GetRCoaxLengthOption();
            UserSelectionConfiguratorOptionalString rcoaxFrequency = model.GetRCoaxFrequencyOption();
            // Both length and frequency must be visible and set before an article can be chosen.
            if (! rcoaxLength.Visible || ! rcoaxLength.HasValue || ! rcoaxFrequency.Visible || !rcoaxFrequency.HasValue)
            {
                return null;
            }

            // Only these two frequency keys map to an article; any other value returns null.
            if (rcoaxFrequency.Value == "IwlanConfigurator.Frequency.Frequency24")
            {
                return "6XV1875-2A";
            }
            if (rcoaxFrequency.Value == "IwlanConfigurator.Frequency.Frequency50")
            {
                return "6XV1875-2D";
            }
            return null;
        }

        /// <summary>
        /// Macht den ersten Antennenselektor wieder editierbar und entfernt eine dort gesetzte RCOAX-Antenne.
        /// </summary>
        private void RemoveRcoaxAntennaFromAccessPoint(IGraph model)
        {
            // The selector is unlocked whether or not it holds a value.
            UserSelectionConfiguratorOptionalString antennaSelectorFirstAntenna = model.GetFirstAntennaOptionFromAccessPoint();
            if (antennaSelectorFirstAntenna != null)
            {
                UserSelectionConfiguratorOptionalValue<bool> antennaNotEditableOption = model.GetAntennaNotEditableOption(antennaSelectorFirstAntenna);
                antennaNotEditableOption.Value = false;
            }

            if (antennaSelectorFirstAntenna == null || !antennaSelectorFirstAntenna.HasValue)
            {
                return;
            }

            // Only the two RCOAX articles that GetAntennaMlfb can produce are removed, so an
            // antenna the user picked stays selected.
            if (antennaSelectorFirstAntenna.Value == "6XV1875-2A" ||
                antennaSelectorFirstAntenna.Value == "6XV1875-2D")
            {
                antennaSelectorFirstAntenna.ClearValue();
            }
        }
    }
}
