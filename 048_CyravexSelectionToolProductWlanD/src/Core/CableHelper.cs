/*
 * Works out which cable lengths and cable order numbers can be offered for one antenna cable
 * segment of a WLAN link. SetDependedOnProperties reads the panel feedthrough and lightning
 * protection flags and the antenna order number from the antenna page, and the device order number
 * from the matching participant page, then stores them in fields. GetCableList reads those fields
 * and the product service's connector types to pick a length list for the named segment. It then
 * builds matching order numbers with GetCableMlfb. SetDependedOnProperties must run first, because
 * until then both order numbers are null and GetCableList returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Units;
using Cyravex.Business.Services;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core
{
    public class CableHelper
    {
        /// <summary>
        /// Prefix that GetCableMlfb extends with one connector letter and one length code.
        /// </summary>
        private const string CableBaseMlfb = "6XV1875-5";

        /// <summary>
        /// Maps cable length text ids to meters. ConvertToDouble throws KeyNotFoundException for
        /// any id missing here, so every entry of the IwlanConstantLists arrays used below needs a
        /// key.
        /// </summary>
        private readonly Dictionary<string, double> _cableLengthDictionary = new Dictionary<string, double> { { "IwlanConfigurator.CableLength.Length03", 0.3 }, { "IwlanConfigurator.CableLength.Length01", 1.0 }, { "IwlanConfigurator.CableLength.Length02", 2.0 }, { "IwlanConfigurator.CableLength.Length05", 5.0 }, { "IwlanConfigurator.CableLength.Length10", 10.0 } };

        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;
        /// <summary>
        /// Set only by SetDependedOnProperties and read by GetCableList; false or null until that
        /// method has run.
        /// </summary>
        private bool _antennaDirectConnected;
        private string _antennaMlfb;

        private string _deviceMlfb;

        private bool _lightningProtection;
        private bool _panelFeedthrough;

        public CableHelper(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
        }

        public bool AntennaDirectConnected
        {
            get { return _antennaDirectConnected; }
        }

        public string AntennaMlfb
        {
            get { return _antennaMlfb; }
        }

        public string DeviceMlfb
        {
            get { return _deviceMlfb; }
        }

        public bool LightningProtection
        {
            get { return _lightningProtection; }
        }

        public bool PanelFeedthrough
        {
            get { return _panelFeedthrough; }
        }

        /// <summary>
        /// Example: "IwlanConfigurator.CableLength.Length05" gives 5.0 and
        /// "IwlanConfigurator.CableLength.Length03" gives 0.3.
        /// </summary>
        public double ConvertToDouble(string textId)
        {
            return _cableLengthDictionary[textId];
        }

        /// <summary>
        /// Only a non-explicit request with an R-SMA access point connector gets the full
        /// CableLengths list; every other case gets CableLengthsWithout03.
        /// cableConnectionAccessPoint is ignored when explicitList is true, so callers pass null
        /// then.
        /// </summary>
        private string[] GetCableLengthList(bool explicitList, string cableConnectionAccessPoint)
        {
            if (!explicitList)
            {
                if (cableConnectionAccessPoint == "R-SMA Connector")
                {
                    return IwlanConstantLists.CableLengths;
                }
                
                return IwlanConstantLists.CableLengthsWithout03;
            }

            return IwlanConstantLists.CableLengthsWithout03;
        }

        /// <summary>
        /// Returns the offered lengths in meters and the order numbers, built from the same length
        /// list, or null when either order number is unknown. It makes the option visible when its
        /// name fits the current flag combination but never hides it.
        /// </summary>
        public Tuple<IEnumerable<ValueWithUnit>, IEnumerable<string>> GetCableList(UserSelectionConfiguratorOptionalString cableOption)
        {
            if (string.IsNullOrEmpty(_deviceMlfb) || string.IsNullOrEmpty(_antennaMlfb))
            {
                return null;
            }

            // Connector type of the access point; used for segments that start at the access
            // point.
            var cableConnectionAP = _wlanDistanceConfiguratorMetaInfos.ProductService
                .GetPropertyValueById(_deviceMlfb, "AntennaConnectionType", false).AsString((CultureInfo)null, false);
            
            // Connector type of the antenna; used for segments that end at the antenna.
            var cableConnectionAntenna = _wlanDistanceConfiguratorMetaInfos.ProductService
                .GetPropertyValueById(_antennaMlfb, "AntennaConnectionType", false).AsString((CultureInfo)null, false);

            // If no branch below fits the option name and flags, both returned sequences stay
            // empty.
            string[] cableLengths = new string [0];

            var cablesToUse = Enumerable.Empty<string>();

            // Each branch pairs one panel feedthrough/lightning protection combination with one
            // segment name, so only segments that exist in the current cable route get values.
            if (!_panelFeedthrough && !_lightningProtection && cableOption.Name == "CableAccessPointToAntenna")
            {
                cableOption.Visible = true;
                // A QMA antenna restricts the antenna-side segment to the CableLengthOnly01 list.
                if (cableConnectionAntenna != "QMA Connector" )
                {
                    cableLengths = GetCableLengthList(false, cableConnectionAP);
                }
                else
                {
                    cableLengths = IwlanConstantLists.CableLengthOnly01;
                }
            
                cablesToUse = from cable in cableLengths select GetCableMlfb(ConvertToDouble(cable), cableConnectionAP);
            }
            else if (!_panelFeedthrough && _lightningProtection && cableOption.Name == "CableAccessPointToLightningProtection")
            {
                cableOption.Visible = true;
                cableLengths = GetCableLengthList(false, cableConnectionAP);
                cablesToUse = from cable in cableLengths select GetCableMlfb(ConvertToDouble(cable), cableConnectionAP);
            }
            else if (!_panelFeedthrough && _lightningProtection && cableOption.Name == "CableLightningProtectionToAntenna")
            {
                cableOption.Visible = true;
                if (cableConnectionAntenna != "QMA Connector")
                {
                    cableLengths = GetCableLengthList(true, null);
                }
                else
                {
                    cableLengths = IwlanConstantLists.CableLengthOnly01;
                }

                cablesToUse = from cable in cableLengths select GetCableMlfb(ConvertToDouble(cable), cableConnectionAntenna);
            }
            else if (_panelFeedthrough && _lightningProtection && cableOption.Name == "CableLightningProtectionToAntenna")
            {
                cableOption.Visible = true;
                if (cableConnectionAntenna != "QMA Connector")
                {
                    cableLengths = GetCableLengthList(true, null);
                }
                else
                {
                    cableLengths = IwlanConstantLists.CableLengthOnly01;
                }

                cablesToUse = from cable in cableLengths select GetCableMlfb(ConvertToDouble(cable), cableConnectionAntenna);
            }
            else if (_panelFeedthrough && !_lightningProtection && cableOption.Name == "CableAccessPointToPanelFeedthrough")
            {
                cableOption.Visible = true;
                cableLengths = GetCableLengthList(false, cableConnectionAP);
                cablesToUse = from cable in cableLengths select GetCableMlfb(ConvertToDouble(cable), cableConnectionAP);
            }
            else if (_panelFeedthrough && _lightningProtection && cableOption.Name == "CableAccessPointToPanelFeedthrough")
            {
                cableOption.Visible = true;
                cableLengths = GetCableLengthList(false, cableConnectionAP);
                cablesToUse = from cable in cableLengths select GetCableMlfb(ConvertToDouble(cable), cableConnectionAP);
            }
            else if (_panelFeedthrough && !_lightningProtection && cableOption.Name == "CablePanelFeedthroughToAntenna")
            {
                cableOption.Visible = true;
                if (cableConnectionAntenna != "QMA Connector")
                {
                    cableLengths = GetCableLengthList(true, null);
                }
                else
                {
                    cableLengths = IwlanConstantLists.CableLengthOnly01;
                }
                cablesToUse = from cable in cableLengths select GetCableMlfb(ConvertToDouble(cable), cableConnectionAntenna);
            }
            else if (_panelFeedthrough && _lightningProtection && cableOption.Name == "CablePanelFeedthroughToLightningProtection")
            {
                // Lengths come from the explicit list, while the order numbers use the access
                // point connector type.
                cableOption.Visible = true;
                cableLengths = GetCableLengthList(true, null);
                cablesToUse = from cable in cableLengths select GetCableMlfb(ConvertToDouble(cable), cableConnectionAP);
            }

            // Both query expressions are deferred, so ConvertToDouble and GetCableMlfb run each
            // time a caller enumerates the sequences.
            return new Tuple<IEnumerable<ValueWithUnit>, IEnumerable<string>>(from cable in cableLengths select ValueWithUnit.Create(ConvertToDouble(cable), Unit.Meter), cablesToUse);
        }
        

        /// <summary>
        /// Appends a connector letter and a length code to the prefix. Examples: 5 m with
        /// "N-Connector" gives "6XV1875-5A" + "H" + 50 = "6XV1875-5AH50", and 10 m with "QMA
        /// Connector" gives "6XV1875-5JN10".
        /// </summary>
        private string GetCableMlfb(double cableLength, string connectionType)
        {
            var cableMlfb = CableBaseMlfb;
            switch (connectionType)
            {
                case "N-Connector":
                    cableMlfb += "A";
                    break;
                case "R-SMA Connector":
                    cableMlfb += "C";
                    break;
                case "QMA Connector":
                    cableMlfb += "J";
                    break;
                // Any other or null connector type gets the same letter as "N-Connector".
                default:
                    cableMlfb += "A";
                    break;
            }

            // Under 1 m the code is "E" with the length times 100. From 10 m it is "N" with the
            // length itself. Between those it is "H" with the length times 10; 2 m gives "H20".
            if (cableLength < 1)
            {
                cableMlfb += "E" + cableLength*100;
            }
            else if (cableLength >= 10)
            {
                cableMlfb += "N" + cableLength;
            }
            else
            {
                cableMlfb += "H" + cableLength * 10;
            }

            return cableMlfb;
        }

        /// <summary>
        /// Refreshes the cached state for one antenna page before GetCableList is called.
        /// </summary>
        public void SetDependedOnProperties(IGraph model, string nameAntennaPage)
        {
            // Resets all fields first so that values from a previously handled page never remain.
            _panelFeedthrough = false;
            _lightningProtection = false;
            _antennaDirectConnected = false;
            _antennaMlfb = null;
            _deviceMlfb = null;

            var panelFeedthroughOption = WlanDistanceStructureHelper.GetPanelFeedthroughOption(model, nameAntennaPage);
            // A flag counts as set only when its option has a value and that value is true.
            _panelFeedthrough = panelFeedthroughOption.HasValue && panelFeedthroughOption.Value;

            var lightningProtectionOption = WlanDistanceStructureHelper.GetLightningProtectionOption(model, nameAntennaPage);
            _lightningProtection = lightningProtectionOption.HasValue && lightningProtectionOption.Value;

            // The device order number lives on the participant page that belongs to this antenna
            // page.
            var nameParticpPage = WlanDistanceConfigurationHelper.GetParticipantPageName(nameAntennaPage);
            var deviceMlfbOption = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, nameParticpPage);

            if (deviceMlfbOption.HasValue)
            {
                _deviceMlfb = deviceMlfbOption.Value;
            }

            var antennaMlfbOption = WlanDistanceStructureHelper.GetAntennaMlfbOption(model, nameAntennaPage);

            if (antennaMlfbOption.HasValue)
            {
                _antennaMlfb = antennaMlfbOption.Value;
            }
            else
            {
                // Without an antenna order number the method stops here. The direct connection
                // flag stays false, the two flags keep the values read above, and their options'
                // visibility is left unchanged.
                return;
            }

            // A "DirectConnectionOnly" antenna forces both accessories off in the stored flags.
            var directConnectionOption = _wlanDistanceConfiguratorMetaInfos.ProductService.GetPropertyValueById(_antennaMlfb, "DirectConnectionOnly", false);
            _antennaDirectConnected = directConnectionOption.AsBool();
            _panelFeedthrough = _panelFeedthrough && !_antennaDirectConnected;
            _lightningProtection = _lightningProtection && !_antennaDirectConnected;

            // Hides the panel feedthrough and lightning protection options for direct-only
            // antennas and shows them again otherwise.
            panelFeedthroughOption.Visible = !_antennaDirectConnected;
            lightningProtectionOption.Visible = !_antennaDirectConnected;
        }
    }
}
